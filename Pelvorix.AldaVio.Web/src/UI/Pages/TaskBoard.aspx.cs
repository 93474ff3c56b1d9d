/*
 * Task board page. OnInit resolves the backlog item cache service and registers the unlock script
 * and page dependencies. RenderPage clears that cache on a first load and shows the validation and
 * license messages. PreRenderPage splits the cached items into pages of cards, picks the user's
 * current page and separates parent items from the rest before binding the board. Postbacks and
 * client callbacks both go through ExecuteCommand, which runs a command chosen by the text before
 * the first comma.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using Microsoft.TeamFoundation.WebAccess.Controls;
using Microsoft.TeamFoundation.WebAccess.UI;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Pagination;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Web.Classes;
using Pelvorix.AldaVio.Web.Classes.Commands.TaskBoard;
using Pelvorix.AldaVio.Web.Classes.Menus;
using Pelvorix.AldaVio.Web.UI.Controls.Common;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Web.Classes.Presenters;

namespace Pelvorix.AldaVio.Web.UI.Pages
{
    public partial class TaskBoard : AldaVioPage, IPostBackEventHandler, ITaskBoard, ICallbackEventHandler
    {
        /// <summary>
        /// These four are only set in LoadBacklogItems, during PreRenderPage, and are null before
        /// it runs.
        /// </summary>
        public CardStacks CardStacks { get; private set; }
        public BacklogItems BacklogItems { get; private set; }
        public BacklogItems ParentItems { get; private set; }
        public BacklogItems OtherItems { get; private set; }

        private IBacklogItemCacheService backlogItemCacheService;

        public TaskBoard()
        {
            boardType = BoardType.TaskBoard;
        }

        protected override void OnInit(System.EventArgs e)
        {
            base.OnInit(e);

            backlogItemCacheService = ClientContainer.Instance.Resolve<IBacklogItemCacheService>();

            AddUnlockWindowScript();
            RegisterPageDependencies();
        }

        protected override void RenderPage()
        {
            base.RenderPage();

            ActiveTab = "Task Board";

            if (!Page.IsPostBack)
            {
                LoadCardsFromRepositories();
                headerToolbar.DataBind();
            }

            ctrValidationError.Visible = userContext.Project.CurrentProject.AldaVioConfiguration.IsNotValid;

            ShowLicensingMessage();
        }

        protected override void PreRenderPage()
        {
            base.PreRenderPage();

            LoadBacklogItems();
            ctrOutlineTaskBoard.Bind();
            InitializeTaskBoardScript();
        }

        private void LoadBacklogItems()
        {
            var items = backlogItemCacheService.GetCurrentBacklogItems();
            // Here the stacks are pages sized by the cards-per-page setting.
            CardStacks = new CardStacks(items, userContext.UserSettings.CardsPerPage);
            // A saved page number that no longer exists, such as 5 when only 3 pages remain, falls
            // back to the first page.
            BacklogItems = (CardStacks.SingleOrDefault(c => c.Number == userContext.View.TaskBoardCurrentPage) ?? CardStacks[0]).BacklogItems;

            ParentItems = BacklogItems.RootItemsWithChildren;
            OtherItems = BacklogItems.OrphansWithoutDescendants;
        }

        protected override StaticMenu CreatePageToolbar()
        {
            StaticMenu menu = CreateStaticMenu();

            var projectMenu = new ProjectMenu(this);
            // The project menu is only added when it has entries.
            if (projectMenu.ChildItems.Count > 0)
                menu.Items.Add(projectMenu);

            var teamMenu = new TeamMenu(CurrentProject);
            if (teamMenu.ChildItems.Count > 0)
                menu.Items.Add(new TeamMenu(CurrentProject));

            // The reports menu appears only when a work remaining field is configured.
            if (!string.IsNullOrEmpty(ClientContainer.Instance.Resolve<IConfigurationEngine>().GetWorkRemainingField()))
                menu.Items.Add(new ReportsMenu(Locator.ToQueryString(), boardType));

            menu.Items.Add(new FiltersMenu());
            menu.Items.Add(new CardsPerPageMenu(userContext));

            return menu;
        }

        private StaticMenu CreateStaticMenu()
        {
            // Users without write access get an empty base menu without the item type entries.
            if (userContext.View.CanWrite)
                return BacklogItemTypeMenuFactory.CreateMenu(this);

            return new StaticMenu();
        }
        
        private void RegisterPageDependencies()
        {
            new TaskBoardDependencies(this).RegisterDependencies();
        }

        protected override IEnumerable<BreadCrumbSegment> CreatePageBreadCrumb()
        {
            yield return new BreadCrumbSegment(Pelvorix.AldaVio.Domain.Properties.Resources.BreadcrumHome, HomeUrl);
            yield return new BreadCrumbSegment(Pelvorix.AldaVio.Domain.Properties.Resources.TaskBoard, "#");
        }

        private void InitializeTaskBoardScript()
        {
            // Lowercased so the script receives the JavaScript literal true or false.
            string userHasWriteAccess = userContext.View.CanWrite.ToString().ToLower();
            string decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            //As this page is using an ajax updatepanel, this javascript call is dependent of the view mode.
            string initializeScript = string.Format("TaskBoard.initialize({0}, '{1}', '{2}');", userHasWriteAccess, userContext.UserSettings.CardView, decimalSeparator);

            // The decimal separator comes from the current culture, for example ',' for a culture
            // that writes decimals with a comma.
            ScriptManager.RegisterStartupScript(this, GetType(), "InitializeTaskBoard", initializeScript, true);
        }

        public void LoadCardsFromRepositories()
        {
            // Only clears the cache; the items are read through the cache service later, in
            // LoadBacklogItems.
            backlogItemCacheService.ClearCache();
        }

        public void UpdateIterations()
        {
            headerToolbar.UpdateIterations();
        }

        public void UpdateCardViewSelector()
        {
            headerToolbar.UpdateViewSelector();
        }

        public void UpdateWorkItemTypesFilter()
        {
            headerToolbar.UpdateWorkItemTypes();
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            // A postback discards the command's returned text.
            ExecuteCommand(eventArgument);
        }

        /// <summary>
        /// Carries the text from RaiseCallbackEvent to GetCallbackResult, which ASP.NET calls in
        /// that order within one callback.
        /// </summary>
        private string result;

        public void RaiseCallbackEvent(string eventArgument)
        {
            result = ExecuteCommand(eventArgument);
        }

        private string ExecuteCommand(string eventArgument)
        {
            // An empty argument returns an empty string and no command is resolved.
            if (string.IsNullOrEmpty(eventArgument))
            {
                return string.Empty;
            }

            // A count of 2 keeps later commas in the parameters: "move,3,42" gives key "move" and
            // parameters "3,42"; without a comma the parameters are "".
            string[] tokens = eventArgument.Split(new[] { ',' }, 2);

            string commandKey = tokens[0];
            string parameters = tokens.Length == 1 ? "" : tokens[1];

            var command = ClientContainer.Instance.Resolve<ITaskBoardCommand>(commandKey);

            string result;

            // The impersonation context is disposed when the block ends, even if Execute throws.
            using (EnterTfsImpersonationContext())
            {
                result = command.Execute(this, parameters);
            }

            return result;
        }

        private void ShowLicensingMessage()
        {
            // The message comes from the application-wide Licensing, and the warning is hidden
            // when it is null or empty.
            warningMessage.Message = LicenseAccessors.Instance.Licensing.Message;
            warningMessage.Visible = !string.IsNullOrEmpty(warningMessage.Message);
        }

        public string GetCallbackResult()
        {
            return result;
        }
    }
}
