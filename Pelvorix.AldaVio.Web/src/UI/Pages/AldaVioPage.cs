namespace Pelvorix.AldaVio.Web.UI.Pages
{
    using System;
    using System.Linq;
    using System.Security.Principal;
    using System.Web.UI;

    using log4net;

    using Microsoft.TeamFoundation.WebAccess.UI;
    using Microsoft.TeamFoundation.WorkItemTracking.Client;

    using Pelvorix.Licensing;
    using Pelvorix.AldaVio.Domain.Repositories;
    using Pelvorix.AldaVio.Domain.Services;
    using Pelvorix.AldaVio.Domain.Settings;
    using Pelvorix.AldaVio.Web.Classes;
    using Pelvorix.AldaVio.Web.Classes.Services;
    using Pelvorix.AldaVio.Web.Classes.Session;
    using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
    using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Session;
    using Pelvorix.AldaVio.Domain.Models.Context;

    /// <summary>
    /// Represents a common implementation of a page in AldaVio WebAccess extension
    /// </summary>
    public class AldaVioPage : WebAccessPage
    {
        /// <summary>
        /// The default logger
        /// </summary>
        protected static readonly ILog Logger = LogManager.GetLogger("AldaVioLoggerSpecific");
            
        /// <summary>
        /// The doc type
        /// </summary>
        private const string Doctype = @"<!DOCTYPE html PUBLIC ""-//W3C//DTD XHTML 1.0 Transitional//EN"" ""http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd"">" + "\r\n";

        /// <summary>
        /// The XML version
        /// </summary>
        private const string XmlVersion = "<?xml version=\"1.0\" encoding=\"{0}\"?>\r\n";

        /// <summary>
        /// The backlog cache service
        /// </summary>
        private IBacklogCacheService backlogCacheService;

        /// <summary>
        /// The backlog service
        /// </summary>
        private IBacklogService backlogService;

        /// <summary>
        /// The planning context helper
        /// </summary>
        private IPlanningBoardContextHelper planningBoardContextHelper;

        /// <summary>
        /// The project repository
        /// </summary>
        private IProjectRepository projectRepository;

        /// <summary>
        /// The team settings repository
        /// </summary>
        private ITeamSettingsRepository teamSettingsRepository;

        /// <summary>
        /// The board type
        /// </summary>
        protected BoardType boardType;

        /// <summary>
        /// The user context wrapper
        /// </summary>
        protected IUserContext userContext;

        /// <summary>
        /// Displays the error message.
        /// </summary>
        /// <param name="message">The message.</param>
        public void DisplayErrorMessage(string message)
        {
            // The message is encoded for use inside a double-quoted script literal.
            ScriptManager.RegisterStartupScript(
                this,
                this.GetType(),
                "ErrorMessage",
                "AldaVio.unlockWindow();" + string.Concat("DisplayError(\"", System.Web.HttpUtility.JavaScriptStringEncode(message), "\");"),
                true);
        }

        /// <summary>
        /// Registers the script.
        /// </summary>
        /// <param name="scriptKey">The script key.</param>
        /// <param name="script">The script.</param>
        public void RegisterScript(string scriptKey, string script)
        {
            ScriptManager.RegisterStartupScript(this, this.GetType(), scriptKey, script, true);
        }

        /// <summary>
        /// Handles the Error event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected virtual void Page_Error(object sender, EventArgs args)
        {
            // GetLastError can return null if the error was already cleared, which would throw
            // here.
            var lastError = this.Server.GetLastError();
            Logger.Error(lastError.Message, lastError);
        }

        /// <summary>
        /// Overrides the OnInit method.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnInit(EventArgs e)
        {
            // Services are resolved after the base init so they are ready before RenderPage runs.
            base.OnInit(e);
            userContext = ClientContainer.Instance.Resolve<IUserContext>();
            backlogService = ClientContainer.Instance.Resolve<IBacklogService>();
            this.backlogCacheService = ClientContainer.Instance.Resolve<IBacklogCacheService>();
            planningBoardContextHelper = ClientContainer.Instance.Resolve<IPlanningBoardContextHelper>();
            this.teamSettingsRepository = ClientContainer.Instance.Resolve<ITeamSettingsRepository>();
        }

        /// <summary>
        /// Renders the page.
        /// </summary>
        protected override void RenderPage()
        {
            // The user context is filled on every request, including postbacks and callbacks,
            // because later steps and child controls read from it.
            base.RenderPage();
            userContext.TeamProjectCollection = Connection.TeamProjectCollection;
            userContext.WorkItemStore = Connection.Store;
            userContext.View.BoardType = boardType;

            // Activation and access are only checked on the first load; postbacks and callbacks
            // skip these checks.
            if (!Page.IsPostBack && !Page.IsCallback)
            {
                ValidateProjectActivation();
                ValidateAccess();
            }

            // Order matters: the iteration and area steps read the project context that the
            // earlier steps fill in.
            SetCurrentRights();
            SetCurrentMoniker();
            SetCurrentProject();
            SetCurrentTeam();
            SetCurrentIteration();
            this.SetCurrentArea();
        }

        /// <summary>
        /// Sets the current area.
        /// </summary>
        private void SetCurrentArea()
        {
            var areaRepository = ClientContainer.Instance.Resolve<IAreaRepository>();
            var rootArea = areaRepository.FindRootArea(this.CurrentProject.Id);
            var projectContext = userContext.Project;

            projectContext.RootArea = rootArea;
            // The stored area id is replaced by the one the repository accepts for this project,
            // and the current area is then looked up by that id.
            projectContext.AreaId = areaRepository.ValidateArea(projectContext.CurrentProject, projectContext.AreaId);
            projectContext.CurrentArea = areaRepository.FindById(this.CurrentProject.Id, projectContext.AreaId);
            // The root area is always added to the favourites, on every render.
            planningBoardContextHelper.AddFavoriteArea(rootArea.Id);
        }

        /// <summary>
        /// Sets the current iteration.
        /// </summary>
        private void SetCurrentIteration()
        {
            var projectContext = userContext.Project;
            // The root backlog is stored and made a favourite before the current iteration is
            // checked.
            var rootBacklog = backlogCacheService.RootBacklog;
            projectContext.RootBacklog = rootBacklog;
            planningBoardContextHelper.AddFavoriteIteration(rootBacklog.Id);
            // The iteration id is taken from the backlog service, and the current backlog is then
            // read from the cache by that id.
            projectContext.IterationId = backlogService.VerifyBacklog(projectContext.CurrentProject, projectContext.IterationId);
            projectContext.CurrentBacklog = backlogCacheService.GetBacklog(projectContext.IterationId);
        }

        /// <summary>
        /// Validates the project activation.
        /// </summary>
        private void ValidateProjectActivation()
        {
            var globalSettings = ClientContainer.Instance.Resolve<IGlobalSettingRepository>();
            bool isProjectActive = globalSettings.IsProjectActivated(CurrentProject.Id, Connection.CollectionName);
            if (!isProjectActive)
            {
                // The error is reported at project scope rather than by throwing.
                ShowError(new ApplicationException(Domain.Properties.Resources.NotAvailable), ErrorScope.Project);
            }
        }

        /// <summary>
        /// Adds the unlock window script.
        /// </summary>
        public void AddUnlockWindowScript()
        {
            ScriptManager.RegisterStartupScript(this, this.GetType(), "UnlockWindowScript", "AldaVio.unlockWindow();", true);
        }

        /// <summary>
        /// Determines whether this instance is not connected.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance is not connected; otherwise, <c>false</c>.
        /// </returns>
        private bool IsNotConnected()
        {
            return !Connected;
        }

        /// <summary>
        /// Determines whether the license is invalid.
        /// </summary>
        /// <returns>Returns if the license is invalid</returns>
        private bool LicenseIsInvalid()
        {
            // On a postback this returns false, so the licence is only checked on the first load.
            return !this.Page.IsPostBack &&
                   !LicenseAccessors.Instance.Licensing.Validate(
                       Connection.AuthorizedUserDisplayName);            
        }

        /// <summary>
        /// Sets the current moniker.
        /// </summary>
        private void SetCurrentMoniker()
        {
            string userName = User.Identity.Name;
            string collectionName = Connection.CollectionName;
            int projectId = CurrentProject.Id;
            userContext.CurrentMoniker = new Moniker
            {
                UserName = userName,
                CollectionName = collectionName,
                ProjectId = projectId,
                CurrentUserDisplayName = Connection.Store.TeamProjectCollection.AuthorizedIdentity.DisplayName
            };
        }

        /// <summary>
        /// Sets the project.
        /// </summary>
        private void SetCurrentProject()
        {
            this.projectRepository = ClientContainer.Instance.Resolve<IProjectRepository>();
            // The repository is resolved on each render, not in OnInit like the other services.
            userContext.Project.CurrentProject = projectRepository.GetProject(CurrentProject.Id);
        }

        /// <summary>
        /// Sets the current rights.
        /// </summary>
        private void SetCurrentRights()
        {
            // Write rights come from the project's work item write permission and are read later
            // by cards, the footer and the estimation page.
            userContext.View.CanWrite = CurrentProject.HasWorkItemWriteRights;            
        }

        /// <summary>
        /// Sets the current team.
        /// </summary>
        private void SetCurrentTeam()
        {
            userContext.Project.CurrentTeam = this.teamSettingsRepository.FindByProject(this.CurrentProject).FirstOrDefault(setting => setting.Name == userContext.UserSettings.ActiveTeam);
        }

        /// <summary>
        /// Validates the user access.
        /// </summary>
        private void ValidateAccess()
        {
            if (IsNotConnected())
            {
                // The login check runs before the licence check, so a user who is not connected
                // goes to login first.
                Response.Redirect("~/UI/Pages/Login.aspx");
            }                 

            if (LicenseIsInvalid())
            {
                // The locator query string is carried along so the licence page keeps the same
                // project context.
                Response.Redirect(
                    this.ResolveClientUrl("~/AldaVio/UI/Pages/InvalidLicense.aspx?" + Locator.ToQueryString()));
            }            
        }
    }
}
