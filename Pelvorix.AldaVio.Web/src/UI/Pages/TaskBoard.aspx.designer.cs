namespace Pelvorix.AldaVio.Web.UI.Pages
{
    public partial class TaskBoard
    {
        protected global::Pelvorix.AldaVio.Web.UI.Controls.TaskBoard.JSResources JSResources;

        protected global::Pelvorix.AldaVio.Web.UI.Controls.TaskBoard.Header headerToolbar;

        protected global::Pelvorix.AldaVio.Web.UI.Controls.Common.ValidationErrorViewer ctrValidationError;

        protected global::Pelvorix.AldaVio.Web.UI.Controls.Common.WarningMessage warningMessage;

        protected global::Pelvorix.AldaVio.Web.UI.Controls.TaskBoard.TaskBoardColumnHeaders columnHeaders;

        protected global::System.Web.UI.UpdatePanel uppnlCards;

        protected global::Pelvorix.AldaVio.Web.UI.Controls.TaskBoard.OutlineTaskBoard ctrOutlineTaskBoard;

        protected global::Pelvorix.AldaVio.Web.UI.Controls.Common.Footer ghFooter;

        protected global::Pelvorix.AldaVio.Web.UI.Controls.TaskBoard.StateTransitionPopup stateTransitionPopup;

        protected global::Pelvorix.AldaVio.Web.UI.Controls.Common.AddChildMenu addChildMenu;
    }
}
