using Pelvorix.AldaVio.Domain.Models;

namespace Pelvorix.AldaVio.Web.UI.Pages
{
    /// <summary>
    /// The planning board page, as its commands see it.
    /// </summary>
    public interface IPlanningBoard
    {
        BacklogItems GetBacklogItems();

        void LoadCardsFromRepositories();

        void PlanningViewChanged();

        void UpdateSidePanel();

        void UpdateWorkItemTypesFilter();

        void DisplayErrorMessage(string message);
    }
}
