/*
 * Returns the current team's iterations or areas in the named project as JSON. Each item is
 * reduced to its id, name and path, so the client gets only these three fields for every node.
 */
using System.Linq;
using System.Web.Mvc;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Pelvorix.AldaVio.Core.Tfs;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers.api
{
    [RequireTeam]
    [OutputCache(CacheProfile = "NoCache")]
    [SupportedRouteArea(NavigationContextLevels.Collection | NavigationContextLevels.Project)]
    public class ProjectController : ApiControllerBase
    {
        private readonly IProjectDao projectDao;

        public ProjectController(IProjectDao projectDao)
        {
            this.projectDao = projectDao;
        }
        
        public ActionResult Iterations(string project)
        {
            // The team comes from the base class's CurrentTeamId.
            var iterations = projectDao.GetTeamIterations(project , CurrentTeamId);
            return Json(new
            {
                iterations = iterations.Select(i => new {id = i.Id , name = i.Name , path = i.Path}).ToList()
            });
        }

        public ActionResult Areas(string project )
        {
            var areas = projectDao.GetTeamAreas(project, CurrentTeamId);
            return Json(new
            {
                areas = areas.Select(i => new { id = i.Id, name = i.Name, path = i.Path }).ToList()
            });
        }
    }
}
