using Pelvorix.AldaVio.Web.UI.Pages;

namespace Pelvorix.AldaVio.Web.Classes.Commands.PlanningBoard
{
    /// <summary>
    /// Moves a card under its new parent and between its new neighbours.
    /// </summary>
    public interface IRankCommand
    {
        void ApplyRanking(IPlanningBoard planningBoard, int originalParentId, int currentParentId, int previousId, int draggedId, int nextId);
    }
}
