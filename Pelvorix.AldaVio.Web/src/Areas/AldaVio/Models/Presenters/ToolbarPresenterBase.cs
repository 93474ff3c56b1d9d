/*
 * Builds the toolbar view model shared by boards. It holds iteration and area drop-downs with the
 * context's current ids preselected, a team member list, and column headers that each derived
 * presenter fills in through PopulateColumnHeaders. GetToolbarViewModel runs these steps in that
 * order on a fresh model each call, and it reads the project context once for both helpers.
 */
using System.Linq;
using System.Web.Mvc;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Helpers;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.TaskBoard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters
{
    public abstract class ToolbarPresenterBase : IToolbarPresenter
    {
        private readonly IBacklogRepository backlogRepository;
        private readonly IAreaRepository areaRepository;
        private readonly IUserRepository userRepository;
        protected readonly IApplicationContext applicationContext;

        protected ToolbarPresenterBase(IApplicationContext applicationContext, IBacklogRepository backlogRepository,
            IAreaRepository areaRepository, IUserRepository userRepository)
        {
            this.applicationContext = applicationContext;
            this.backlogRepository = backlogRepository;
            this.areaRepository = areaRepository;
            this.userRepository = userRepository;
        }

        public ToolbarViewModel GetToolbarViewModel()
        {
            var toolbarViewModel = new ToolbarViewModel();
            var projectContext = applicationContext.Project;
            
            toolbarViewModel.Iterations = IterationsHelper.ConvertBacklogsToSelectListItems(projectContext,backlogRepository, applicationContext.Project.IterationId);
            toolbarViewModel.Areas = AreasHelper.ConvertAreasToSelectListItems(projectContext, areaRepository, applicationContext.Project.AreaId);

            PopulateTeamMembers(toolbarViewModel);
            PopulateColumnHeaders(toolbarViewModel);
            return toolbarViewModel;
        }

        /// <summary>
        /// Called last, after the drop-downs and team members are in place.
        /// </summary>
        protected abstract void PopulateColumnHeaders(ToolbarViewModel toolbarViewModel);

        private void PopulateTeamMembers(ToolbarViewModel toolbarViewModel) {
            var teamMembers = userRepository.FindTeamMembers();
            // The list is built as "All" (value "*"), then each team member with the name as both
            // text and value, then "Unassigned" (value "-").
            toolbarViewModel.TeamMembers.Add(new SelectListItem() {Text = Resources.All, Value = "*"});
            toolbarViewModel.TeamMembers.AddRange(teamMembers.Select(tm => new SelectListItem() {Text = tm, Value = tm}).ToList());            
            toolbarViewModel.TeamMembers.Add(new SelectListItem {Text = Resources.Unassigned, Value = "-"});

            var currentUser = applicationContext.Project.ActiveUser;
            // Matches the active user by value; SingleOrDefault throws if two entries share that
            // value, such as a name listed twice.
            var defaultItem = toolbarViewModel.TeamMembers.SingleOrDefault(sl => sl.Value == currentUser);
            if (defaultItem != null)
            {
                defaultItem.Selected = true;
                return;
            }

            // With no match, the first entry, "All", is selected.
            toolbarViewModel.TeamMembers[0].Selected = true;
        }
    }
}
