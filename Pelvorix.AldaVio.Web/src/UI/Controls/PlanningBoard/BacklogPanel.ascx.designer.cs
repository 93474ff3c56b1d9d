namespace Pelvorix.AldaVio.Web.UI.Controls.PlanningBoard
{
    public partial class BacklogPanel
    {
        protected global::System.Web.UI.UpdatePanel uppnlIterations;

        protected global::System.Web.UI.WebControls.PlaceHolder plhIterationRecycleBin;

        protected global::Pelvorix.AldaVio.Web.UI.Controls.PlanningBoard.ProjectBox ctrProjectBox;

        protected global::System.Web.UI.WebControls.Repeater rptBacklogs;

        protected global::System.Web.UI.WebControls.Repeater rptAreas;
    }
}
