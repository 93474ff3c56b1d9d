namespace Pelvorix.AldaVio.Web.UI.Controls.PlanningBoard
{
    /// <summary>
    /// The planning board's toolbar: its iteration and area lists and its work item type filter.
    /// </summary>
    public partial class Header : AldaVioControl
    {
        public void LoadLists()
        {
            DataBind();
        }

        public void UpdateLists()
        {
            LoadLists();
        }

        public void UpdateWorkItemTypes()
        {
            DataBind();
        }
    }
}
