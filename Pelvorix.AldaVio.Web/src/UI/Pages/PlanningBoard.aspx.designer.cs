namespace Pelvorix.AldaVio.Web.UI.Pages
{
    public partial class PlanningBoard
    {
        protected global::Pelvorix.AldaVio.Web.UI.Controls.PlanningBoard.Header headerToolbar;

        protected global::Pelvorix.AldaVio.Web.UI.Controls.PlanningBoard.BacklogPanel ctrIterationPanel;

        protected global::Pelvorix.AldaVio.Web.UI.Controls.Common.ValidationErrorViewer ctrValidationError;

        protected global::Pelvorix.AldaVio.Web.UI.Controls.Common.WarningMessage warningMessage;

        protected global::System.Web.UI.UpdatePanel uppnlCards;

        protected global::Pelvorix.AldaVio.Web.UI.Controls.PlanningBoard.NewWorkItem newWorkItem;

        protected global::Pelvorix.AldaVio.Web.UI.Controls.PlanningBoard.CardStacksControl CardStacksControl;

        protected global::Pelvorix.AldaVio.Web.UI.Controls.Common.WarningMessage maxItemCountReachedMessage;

        protected global::Pelvorix.AldaVio.Web.UI.Controls.Common.Footer ghFooter;

        protected global::Pelvorix.AldaVio.Web.UI.Controls.Common.AddChildMenu addChildMenu;
    }
}
