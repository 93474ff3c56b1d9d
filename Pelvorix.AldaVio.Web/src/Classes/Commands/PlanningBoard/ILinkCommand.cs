namespace Pelvorix.AldaVio.Web.Classes.Commands.PlanningBoard
{
    /// <summary>
    /// Links a work item to another parent, or to none.
    /// </summary>
    public interface ILinkCommand
    {
        void RelinkItem(int childId, int nextParentId);
    }
}
