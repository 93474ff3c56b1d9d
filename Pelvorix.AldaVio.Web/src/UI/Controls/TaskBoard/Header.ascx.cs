/*
 * Task-board header that fills the iteration, area, user and work item type lists from
 * repositories and the user context. Repositories are resolved in OnInit, before any binding can
 * run. The first render binds users, iterations (which also binds areas) and work item types.
 * Postbacks skip that, so later changes arrive through the public Update methods, which rebind and
 * refresh the matching update panels. Iteration items take the value "id|", and the selection is
 * found by matching that prefix against the project's iteration id.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Web.Classes;
using Pelvorix.AldaVio.Web.UI.Pages;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Domain.Services.Configuration.Types;
using Pelvorix.AldaVio.Web.Classes.Session;
using Pelvorix.AldaVio.Domain.Settings;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;

namespace Pelvorix.AldaVio.Web.UI.Controls.TaskBoard
{
    public partial class Header : AldaVioControl
    {
        /// <summary>
        /// Set in OnInit. Each bind method depends on them, so binding before OnInit has no
        /// repositories.
        /// </summary>
        IAreaRepository areaRepository;
        IBacklogRepository backlogRepository;
        IUserRepository userRepository;

        public void UpdateIterationList()
        {
            BindIterationList();
            SetSelectedIteration();
        }

        public void UpdateIterations()
        {
            UpdateIterationList();
            // Refreshing pnlIterations also carries the area list, which BindIterationList
            // rebinds.
            pnlIterations.Update();
        }

        public void UpdateViewSelector()
        {
            viewSelector.UpdatePanel();
        }

        public void UpdateWorkItemTypes()
        {
            BindWorkItemTypes();
            pnlWorkItemTypes.Update();
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            var container = ClientContainer.Instance;
            areaRepository = container.Resolve<IAreaRepository>();
            backlogRepository = container.Resolve<IBacklogRepository>();
            userRepository = container.Resolve<IUserRepository>();
        }

        protected override void RenderUserControl()
        {
            base.RenderUserControl();
            if (Page.IsPostBack) return;
            BindUserList();
            UpdateIterationList();
            BindWorkItemTypes();
        }

        protected string GetWorkItemTypeStyle(string workItemType)
        {
            var excludedWorkItemTypes = userContext.Filters.GetExcludedWorkItemTypes();
            var isExcluded = excludedWorkItemTypes.Contains(workItemType);
            return isExcluded ? "boardsHeaderLink" : "boardsHeaderLink_shadow";
        }

        void BindIterationList()
        {
            var project = userContext.Project;
            var rootBacklog = backlogRepository.GetRootBacklog(project.CurrentProject);
            // Clearing first lets this run on every update without duplicating entries.
            lstIterations.Items.Clear();
            // The root backlog is always the first item, followed by the other backlogs in
            // repository order.
            lstIterations.Items.Add(CreateBacklogListItem(rootBacklog));
            var backlogs = backlogRepository.GetBacklogs(project.CurrentProject);
            foreach (var backlog in backlogs) lstIterations.Items.Add(CreateBacklogListItem(backlog));
            BindAreaList();
        }

        void BindAreaList()
        {
            DropDownListAreas.DataSource = areaRepository.FindAll(userContext.Project.CurrentProject.Id);
            DropDownListAreas.DataBind();
            // Invariant culture keeps the id as plain digits, for example 15, matching how the
            // list values are bound.
            DropDownListAreas.SelectedValue = userContext.Project.AreaId.ToString(CultureInfo.InvariantCulture);
        }

        void BindUserList()
        {
            // Seeding the set with the signed-in user keeps that user in the list, and the HashSet
            // drops them if they appear again among the team members.
            var users = new HashSet<string> { Connection.AuthorizedUserDisplayName };
            users.UnionWith(userRepository.FindTeamMembers());
            // Each name is wrapped in an anonymous object with a Value property for the list's
            // data binding.
            userList.DataSource = users.Select(u => new { Value = u });
            userList.DataBind();
            userList.SelectedValue = userContext.UserSettings.ActiveUser;
        }

        public void BindWorkItemTypes()
        {
            var visibleWorkItems = userContext.Project.CurrentProject.AldaVioConfiguration.VisibleWorkItemTypes;
            // A new list is bound, so the repeater works on a copy rather than the configuration's
            // own collection.
            rptWorkItemTypes.DataSource = new List<VisibleWorkItemType>(visibleWorkItems);
            rptWorkItemTypes.DataBind();
        }

        void SetSelectedIteration()
        {
            // Example: iteration id 42 matches "42|" but not "421|", because the pipe ends the
            // prefix. If nothing matches, the list keeps its default selection.
            var selectedItem = lstIterations.Items.Cast<ListItem>().FirstOrDefault(i => i.Value.StartsWith(userContext.Project.IterationId + "|"));
            if (selectedItem != null) lstIterations.SelectedValue = selectedItem.Value;
        }

        ListItem CreateBacklogListItem(Backlog backlog)
        {
            // Every backlog gets the value "id|" only: the domain configures no sprint work item
            // for an iteration.
            return new ListItem(backlog.ToString(), backlog.Id + "|");
        }
    }
}
