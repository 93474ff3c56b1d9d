namespace Pelvorix.AldaVio.Web.UI.Pages
{
    /// <summary>
    /// The task board page, as its commands see it.
    /// </summary>
    public interface ITaskBoard
    {
        void LoadCardsFromRepositories();

        void UpdateIterations();

        void UpdateWorkItemTypesFilter();
    }
}
