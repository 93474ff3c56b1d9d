/*
 * Planning board page. It resolves the backlog cache service and the backlog item cache service in
 * OnInit. Client commands arrive as postbacks or callbacks whose argument has the form
 * "name,parameters". The named IPlanningBoardCommand is resolved from the container and run inside
 * EnterTfsImpersonationContext, with this page as its board. Commands such as
 * ChangeIterationCommand call back into PlanningViewChanged and UpdateSidePanel, which clear the
 * caches, refresh the cards panel and re-register the startup script. Pre-render warns when the
 * item count differs from the actual count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using Microsoft.TeamFoundation.WebAccess.UI;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Web.Classes;
using Pelvorix.AldaVio.Web.Classes.Commands.PlanningBoard;
using Pelvorix.AldaVio.Web.Classes.Menus;
using Pelvorix.AldaVio.Web.Classes.Session;
using Pelvorix.AldaVio.Web.UI.Controls.PlanningBoard;
using PlanningBoardHeader = Pelvorix.AldaVio.Web.UI.Controls.PlanningBoard.Header;
using Pelvorix.AldaVio.Web.UI.Controls.Common;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Settings;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Session;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Web.Classes.Presenters;

namespace Pelvorix.AldaVio.Web.UI.Pages
{
    public partial class PlanningBoard : AldaVioPage, IPlanningBoard, ICardStackContainer, IPostBackEventHandler, ICallbackEventHandler
    {
        /// <summary>
        /// Both caches are resolved in OnInit, so members that read them must not run before it.
        /// </summary>
        private IBacklogItemCacheService backlogItemCacheService;
        private IBacklogCacheService backlogCacheService;

        public PlanningBoard()
        {
            // boardType is later passed to the reports menu in the toolbar.
            boardType = BoardType.PlanningBoard;
        }

        #region IPlanningBoard Members

        public BacklogItems GetBacklogItems()
        {
            return backlogItemCacheService.GetCurrentBacklogItems();
        }

        /// <summary>
        /// Only clears the item cache; it loads nothing itself.
        /// </summary>
        public void LoadCardsFromRepositories()
        {
            backlogItemCacheService.ClearCache();
        }

        public void PlanningViewChanged()
        {
            PlanningViewChanged(true);
        }

        /// <summary>
        /// Passing false keeps both caches and only refreshes the cards panel and the startup
        /// script.
        /// </summary>
        public void PlanningViewChanged(bool clearCache)
        {
            if (clearCache)
            {
                backlogCacheService.ClearCache();
                backlogItemCacheService.ClearCache();
            }

            // Update refreshes the cards UpdatePanel on a partial postback. The startup script
            // then re-initializes the client board with current favorites and write access.
            uppnlCards.Update();
            InitializePlanningBoardScript();
        }

        #endregion

        #region Callbacks

        /// <summary>
        /// Holds the result of RaiseCallbackEvent until ASP.NET asks for it through
        /// GetCallbackResult; postbacks do not set it.
        /// </summary>
        string result;

        /// <summary>
        /// Postbacks run the command but discard its result.
        /// </summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            ExecuteCommand(eventArgument);
        }

        public void RaiseCallbackEvent(string eventArgument)
        {
            result = ExecuteCommand(eventArgument);
        }

        private string ExecuteCommand(string eventArgument)
        {
            if (String.IsNullOrEmpty(eventArgument))
                return String.Empty;

            // The argument is split at the first comma only, so parameters may contain commas. For
            // example, "cmd,7,12,15" gives the name cmd and the parameters "7,12,15", while "cmd"
            // alone gives empty parameters.
            string[] callbackParams = eventArgument.Split(new [] { ','}, 2);

            string commandName = callbackParams[0];

            string commandParameters = (callbackParams.Length == 1 ? "" : callbackParams[1]);

            // The command name is used as the container key.
            IPlanningBoardCommand command = ClientContainer.Instance.Resolve<IPlanningBoardCommand>(commandName);

            // This local shadows the field; only RaiseCallbackEvent stores a result in the field.
            string result;

            // The using block disposes the impersonation context even when the command throws.
            using (EnterTfsImpersonationContext())
            {
                result = command.Execute(this, commandParameters);
            }

            return result;
        }

        public string GetCallbackResult()
        {
            return result;
        }

        #endregion

        /// <summary>
        /// Reloads the iteration panel and the header lists after a command changes what they show.
        /// </summary>
        public void UpdateSidePanel()
        {
            ctrIterationPanel.UpdatePanel();
            headerToolbar.UpdateLists();
        }

        public void UpdateWorkItemTypesFilter()
        {
            headerToolbar.UpdateWorkItemTypes();
        }

        /// <summary>
        /// A home link followed by a planning board crumb whose link is "#".
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<BreadCrumbSegment> CreatePageBreadCrumb()
        {
            yield return (new BreadCrumbSegment(Pelvorix.AldaVio.Domain.Properties.Resources.BreadcrumHome, HomeUrl));
            yield return (new BreadCrumbSegment(Pelvorix.AldaVio.Domain.Properties.Resources.PlanningBoard, "#"));
        }

        /// <summary>
        /// Project and team menus are added only when they have child items, and reports only when
        /// the configuration names a work remaining field. Filters, cards, print and estimation
        /// zone links are always added.
        /// </summary>
        protected override Microsoft.TeamFoundation.WebAccess.Controls.StaticMenu CreatePageToolbar()
        {
            var toolbar = CreateStaticMenu();

            var projectMenu = new ProjectMenu(this);

            if (projectMenu.ChildItems.Count > 0)
                toolbar.Items.Add(projectMenu);

            var teamMenu = new TeamMenu(CurrentProject);

            if (teamMenu.ChildItems.Count > 0)
                toolbar.Items.Add(new TeamMenu(CurrentProject));

            if (!string.IsNullOrEmpty(ClientContainer.Instance.Resolve<IConfigurationEngine>().GetWorkRemainingField()))
                toolbar.Items.Add(new ReportsMenu(Locator.ToQueryString(), boardType));

            toolbar.Items.Add(new FiltersMenu());
            toolbar.Items.Add(new CardsMenu(userContext));
            toolbar.Items.Add(new PrintMenu(Locator.ToQueryString()));
            toolbar.Items.Add(new EstimationZoneLinkMenu(this));

            return toolbar;
        }

        /// <summary>
        /// Users with write access get a menu built from the backlog item types; other users get an
        /// empty menu, to which the other toolbar items are appended.
        /// </summary>
        private Microsoft.TeamFoundation.WebAccess.Controls.StaticMenu CreateStaticMenu()
        {
            if (userContext.View.CanWrite)
                return BacklogItemTypeMenuFactory.CreateMenu(this);

            return new Microsoft.TeamFoundation.WebAccess.Controls.StaticMenu();
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            AddUnlockWindowScript();

            backlogCacheService = ClientContainer.Instance.Resolve<IBacklogCacheService>();
            backlogItemCacheService = ClientContainer.Instance.Resolve<IBacklogItemCacheService>();

            // Dependencies are registered during init, after the caches have been resolved.
            RegisterPageDependencies();
        }

        protected override void RenderPage()
        {
            base.RenderPage();

            ActiveTab = "Planning Board";

            // Only a first request, not a postback or callback, builds the board and loads the
            // panel, lists and type filter.
            if (!Page.IsPostBack)
            {
                PlanningViewChanged();

                headerToolbar.DataBind();
                ctrIterationPanel.LoadSidePanel();

                headerToolbar.LoadLists();
                UpdateWorkItemTypesFilter();
            }

            // Set on every render, so it follows the current configuration state.
            ctrValidationError.Visible = userContext.Project.CurrentProject.AldaVioConfiguration.IsNotValid;
            ShowLicensingMessage();

             // In order to use Page.ClientSideCallback method, we must first call this method.  
            Page.ClientScript.GetCallbackEventReference(this, "args", "__nothing", "context");    
        }

        protected override void PreRenderPage()
        {
            base.PreRenderPage();
            // Runs at pre-render, after postback events have been handled, so the counts reflect
            // any command run in this request.
            ShowMaxItemCountReachedMessage();
        }

        private void ShowLicensingMessage()
        {
            warningMessage.Message = LicenseAccessors.Instance.Licensing.Message;
            warningMessage.Visible = !string.IsNullOrEmpty(warningMessage.Message);
        }

        private void ShowMaxItemCountReachedMessage()
        {
            var backlogItems = backlogItemCacheService.GetCurrentBacklogItems();
            // The message shows whenever the two counts differ; for example, 500 loaded of 650
            // formats the resource with 500 and 650.
            maxItemCountReachedMessage.Visible = (backlogItems.Count != backlogItems.ActualCount);

            if (maxItemCountReachedMessage.Visible)
                maxItemCountReachedMessage.Message = String.Format(Pelvorix.AldaVio.Domain.Properties.Resources.MaximumWorkItemCountReached, backlogItems.Count, backlogItems.ActualCount);
        }

        private void InitializePlanningBoardScript()
        {
            // Excluded favorite area and iteration ids go to the script as comma lists, giving '' when none are
            // excluded.
            var excludedAreaIdsCsv = String.Join(",", userContext.Favorites.ExcludedFavoriteAreas.ConvertAll<string>(id => id.ToString()).ToArray());
            var excludedIterationIdsCsv = String.Join(",", userContext.Favorites.ExcludedFavoriteIterations.ConvertAll<string>(id => id.ToString()).ToArray());

            // bool.ToString gives True or False; lowering the case yields the JavaScript literals
            // true and false, which go into the script unquoted.
            string userHasWriteAccess = userContext.View.CanWrite.ToString().ToLower();

            // The decimal separator comes from the request's current culture, for example "," for
            // cultures that write 1,5.
            string initializePlanningBoardScript = String.Format("PlanningBoard.initialize('{0}', '{1}', {2}, '{3}');",
                                        excludedAreaIdsCsv,
                                        excludedIterationIdsCsv,
                                        userHasWriteAccess,
                                        System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);

            // The script is registered under a fixed type and key, so ScriptManager adds it once
            // per response even if PlanningViewChanged runs more than once.
            ScriptManager.RegisterStartupScript(this, GetType(), "InitializePlanningBoard", initializePlanningBoardScript, true);
        }

        private void RegisterPageDependencies()
        {
            new PlanningBoardDependencies(this).RegisterDependencies();
        }
    }
}
