/*
 * Returns a fixed JSON object from a plain MVC controller that is constructed with four
 * repositories and a work item store provider, the same set the full diagnostics controller starts
 * from.
 */
using System.Web.Mvc;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Pelvorix.AldaVio.Domain.Core.Tfs;
using Pelvorix.AldaVio.Domain.Repositories;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers.api
{
    /// <summary>
    /// The AldaVio diagnostics API controller.
    /// </summary>
    [RequireTeam]
    [OutputCache(CacheProfile = "NoCache")]
    [SupportedRouteArea(NavigationContextLevels.Project | NavigationContextLevels.Team)]
    public class UTDiagnostics4ApiController : Controller
    {
        private readonly IBacklogItemRepository _backlogItemRepository;
        private readonly IBacklogRepository _backlogRepository;
        private readonly IProjectRepository _projectRepository;
        private readonly IAreaRepository _areaRepository;
        private readonly IWorkItemStoreProvider _context;

        /// <summary>
        /// MVC's default controller activation needs a parameterless constructor, so building this
        /// controller relies on a dependency resolver that can supply all five arguments; each one
        /// is kept in a readonly field.
        /// </summary>
        public UTDiagnostics4ApiController(
            IBacklogItemRepository backlogItemRepository,
            IBacklogRepository backlogRepository,
            IProjectRepository projectRepository,
            IAreaRepository areaRepository,
            IWorkItemStoreProvider context
            )
        {
            _backlogItemRepository = backlogItemRepository;
            _backlogRepository = backlogRepository;
            _projectRepository = projectRepository;
            _areaRepository = areaRepository;
            _context = context;
        }

        public ActionResult GetNothing()
        {
            // AllowGet is needed for a GET request to receive this JSON.
            return base.Json(new { data = "allo" }, JsonRequestBehavior.AllowGet);
        }
    }
}
