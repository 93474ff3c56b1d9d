namespace Pelvorix.AldaVio.Web.UI.Pages
{
    using System;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    using Pelvorix.AldaVio.Domain.Models;
    using Pelvorix.AldaVio.Domain.Models.Context;
    using Pelvorix.AldaVio.Domain.Repositories;
    using Pelvorix.AldaVio.Domain.Services.Configuration;
    using Pelvorix.AldaVio.Web.Classes;
    using Pelvorix.AldaVio.Web.Classes.Commands.EstimationZone;
    using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.EstimationBoard;
    using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.EstimationBoard;
    using Pelvorix.AldaVio.Web.Classes.Session;
    using Pelvorix.AldaVio.Web.UI.Controls.EstimationZone;
    using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;

    /// <summary>
    /// Represents the default page of the estimation zone
    /// </summary>
    public class EstimationZone : AldaVioPage, IEstimationZone, IPostBackEventHandler, ICallbackEventHandler
    {
        /// <summary>
        /// The callback result
        /// </summary>
        private string result;

        /// <summary>
        /// Form reference. This must be visible in order for the jsTree to display the context menu properly
        /// </summary>
        protected HtmlForm form;

        /// <summary>
        /// The header of the estimation zone
        /// </summary>
        protected Controls.EstimationZone.Header Header;

        /// <summary>
        /// Gets the view model
        /// </summary>
        public EstimationBoardViewModel ViewModel { get; private set; }

        /// <summary>
        /// Set only on the first load; on a postback it keeps its default value.
        /// </summary>
        public IConfigurationEngine ConfigurationEngine { get; private set; }

        /// <summary>
        /// Fires when the element initialize
        /// </summary>
        /// <param name="e">The event arguments</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Page dependencies are registered after the base resolves the shared services.
            this.RegisterPageDependencies();
        }

        /// <summary>
        /// Registers the page dependencies.
        /// </summary>
        private void RegisterPageDependencies()
        {
            new EstimationZoneDependencies(this).RegisterDependencies();
        }

        /// <summary>
        /// The effort values to display on the top side of the estimation zone divider
        /// </summary>
        private readonly double[] topRowEffortValues = new double[] { 0.5, 1, 2, 3, 5 };

        /// <summary>
        /// The effort values to display on the bottom side of the estimation zone divider
        /// </summary>
        private readonly double[] bottomRowEffortValues = new double[] { 8, 13, 20, 40, 100 };

        /// <summary>
        /// Gets the callback result.
        /// </summary>
        /// <returns>The callback result</returns>
        public string GetCallbackResult()
        {
            return this.result;
        }

        /// <summary>
        /// The renderer for this instance
        /// </summary>
        protected Repeater topRowValues;

        /// <summary>
        /// The renderer for this instance
        /// </summary>
        protected Repeater bottomRowValues;

        protected Controls.EstimationZone.Backlog backlog;

        /// <summary>
        /// Renders the page
        /// </summary>
        protected override void RenderPage()
        {
            base.RenderPage();

            if (!Page.IsPostBack)
            {
                // Paging restarts at page one on each fresh load but is kept across postbacks.
                this.userContext.UserSettings.EstimationZoneCurrentPage = 1;
            }

            var backlogItemRepository = ClientContainer.Instance.Resolve<IBacklogItemRepository>();
            var presenter = ClientContainer.Instance.Resolve<IEstimationBoardPresenter>();
            var cards = backlogItemRepository.GetEstimationBoardBacklogItems();
            ViewModel = presenter.GetEstimationBoardViewModel(cards);

            if (!Page.IsPostBack)
            {
                this.ConfigurationEngine = ClientContainer.Instance.Resolve<IConfigurationEngine>();

                // The effort values are bound only on the first load, so postbacks rely on the
                // repeaters' view state. Values run 0.5 to 5 on top and 8 to 100 below.
                topRowValues.DataSource = this.topRowEffortValues;
                topRowValues.DataBind();
                this.bottomRowValues.DataSource = this.bottomRowEffortValues;
                this.bottomRowValues.DataBind();
            }

            // The returned reference is discarded; the call registers the page for client
            // callbacks.
            Page.ClientScript.GetCallbackEventReference(this, "args", "__nothing", "context");
        }

        /// <summary>
        /// Executes the requested command
        /// </summary>
        /// <param name="eventArgument">The <see cref="IPostBackEventHandler.RaisePostBackEvent" /> parameter.</param>
        public void RaisePostBackEvent(string eventArgument)
        {
            ExecuteCommand(eventArgument);
        }

        /// <summary>
        /// Processes a callback event that targets a control
        /// 
        /// </summary>
        /// <param name="eventArgument">The <see cref="IPostBackEventHandler.RaisePostBackEvent"/> parameter</param>
        public void RaiseCallbackEvent(string eventArgument)
        {
            this.result = ExecuteCommand(eventArgument);
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="eventArgument">The event argument.</param>
        /// <returns>The result of the command</returns>
        private string ExecuteCommand(string eventArgument)
        {
            // An empty argument runs no command and returns an empty result.
            if (string.IsNullOrEmpty(eventArgument))
            {
                return string.Empty;
            }

            // The argument is split at the first comma only, so the command argument may hold
            // commas. For example "move,3,4" gives key "move" and argument "3,4".
            var split = eventArgument.Split(new[] { ',' }, 2);
            var commandKey = split[0];
            var commandArgument = split.Length == 1 ? string.Empty : split[1];

            // The command is resolved by the key given in the request.
            var customCommand = ClientContainer.Instance.Resolve<IEstimationZoneCommand>(commandKey);

            string result;

            // The command runs inside a TFS impersonation context, which is disposed even if the
            // command throws.
            using (this.EnterTfsImpersonationContext())
            {
                result = customCommand.Execute(this, commandArgument);                
            }

            return result;
        }        
    }
}
