/*
 * Sets up the shared in-place editor for the sprint task board. The controller adds no actions of
 * its own, names BoardType.TaskBoard, and forwards the context initializer, backlog item
 * repository and backlog item presenter to InPlaceEditorController's constructor.
 */
using System.Web.Mvc;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.ProductBacklog;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers {
    /// <summary>
    /// Same caching, team requirement and project or team route scope as SprintBacklogController.
    /// </summary>
    [OutputCache(CacheProfile = "NoCache")]
    [RequireTeam]
    [SupportedRouteArea(NavigationContextLevels.Project |
                        NavigationContextLevels.Team)]
    public class SprintBacklogInPlaceEditorController : InPlaceEditorController {
        protected override BoardType BoardType => BoardType.TaskBoard;

        public SprintBacklogInPlaceEditorController(IApplicationContextInitializer applicationContextInitializer, 
                                           IBacklogItemRepository backlogItemRepository,
                                           IBacklogItemPresenter backlogItemPresenter) 
            : base(applicationContextInitializer, 
                  backlogItemRepository, 
                  backlogItemPresenter) {
        }
    }
}
