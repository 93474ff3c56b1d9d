/*
 * Rebuilds the sprint goal partial for a given iteration and area in the current project. It loads
 * the iteration's backlog and the area from their repositories, passes both to the presenter along
 * with the project, and renders the result.
 */
using System.Web.Mvc;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Shared;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers
{
    [RequireTeam]
    [OutputCache(CacheProfile = "NoCache")]
    [SupportedRouteArea(NavigationContextLevels.Project | NavigationContextLevels.Team)]
    public class SprintGoalController : AldaVioAgileController
    {
        private readonly IBacklogRepository backlogRepository;
        private readonly IAreaRepository areaRepository;
        private readonly ISprintGoalPresenter sprintGoalPresenter;
        protected override BoardType BoardType => BoardType.ProductBacklog;

        public SprintGoalController(IApplicationContextInitializer applicationContextInitializer, ISprintGoalPresenter sprintGoalPresenter, IBacklogRepository backlogRepository, IAreaRepository areaRepository) : base(applicationContextInitializer)
        {
            this.sprintGoalPresenter = sprintGoalPresenter;
            this.backlogRepository = backlogRepository;
            this.areaRepository = areaRepository;
        }

        public ActionResult Refresh(int iterationId, int areaId)
        {
            var currentProject = ApplicationContext.Project.CurrentProject;
            // The backlog is looked up in the current project for the requested iteration.
            var backlog = backlogRepository.GetBacklog(currentProject, iterationId, true);
            // The area is found by the current project's Id together with the posted area id.
            var area = areaRepository.FindById(currentProject.Id, areaId);
            var sprintGoalViewModel = sprintGoalPresenter.GetSprintGoalViewModel(ApplicationContext.Project.CurrentProject, backlog, area);
            // The view name is given explicitly because MVC would otherwise look for a view named
            // after the Refresh action.
            return PartialView("SprintGoal", sprintGoalViewModel);
        }
    }
}
