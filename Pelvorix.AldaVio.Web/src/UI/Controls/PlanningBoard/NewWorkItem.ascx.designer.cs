namespace Pelvorix.AldaVio.Web.UI.Controls.PlanningBoard
{
    public partial class NewWorkItem
    {
        protected global::System.Web.UI.WebControls.DropDownList workItemTypes;

        protected ListCardSet newWorkItems;
    }
}
