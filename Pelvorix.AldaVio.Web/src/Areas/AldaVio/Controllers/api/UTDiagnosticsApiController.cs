/*
 * Serves team-scoped JSON endpoints that read project data through injected repositories and
 * services: backlog items, a flat iteration list, areas, team capacity information, features not
 * yet done, and WIQL query results. Three actions first resolve the project by name through the
 * project repository and pass it to another repository or service. ExecuteWIQL works in two
 * stages: the DAO runs the query, and a private parser reads the field names from the query text
 * so that each returned work item carries only those fields, as name and value strings.
 * WiqlWorkItem and WiqlField are the shapes serialised for that response.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Core.ProductBacklog;
using Pelvorix.AldaVio.Domain.Core.Tfs;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Repositories;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers.api
{
    /// <summary>
    /// The AldaVio diagnostics API controller.
    /// </summary>
    [RequireTeam]
    [OutputCache(CacheProfile = "NoCache")]
    [SupportedRouteArea(NavigationContextLevels.Project | NavigationContextLevels.Team)]
    public class UTDiagnosticsApiController : ApiControllerBase
    {
        private readonly IBacklogItemRepository _backlogItemRepository;
        private readonly IBacklogRepository _backlogRepository;
        private readonly IProjectRepository _projectRepository;
        private readonly IAreaRepository _areaRepository;
        private readonly IWorkItemStoreProvider _context;
        private readonly Pelvorix.AldaVio.Domain.Models.Context.IApplicationContext _applicationContext;
        private readonly FeatureQueryService _featureQueryService;
        private readonly IWorkItemDao _workItemDao;
        private readonly Core.Configuration.IProjectConfigurationService _projectConfigurations;

        /// <summary>
        /// Nine collaborators come in through the constructor and are stored in readonly fields for
        /// the actions below.
        /// </summary>
        public UTDiagnosticsApiController(
            IBacklogItemRepository backlogItemRepository,
            IBacklogRepository backlogRepository,
            IProjectRepository projectRepository,
            IAreaRepository areaRepository,
            IWorkItemStoreProvider context,
            Pelvorix.AldaVio.Domain.Models.Context.IApplicationContext applicationContext, FeatureQueryService featureQueryService, IWorkItemDao workItemDao, Core.Configuration.IProjectConfigurationService projectConfigurations)
        {
            _backlogItemRepository = backlogItemRepository;
            _backlogRepository = backlogRepository;
            _projectRepository = projectRepository;
            _areaRepository = areaRepository;
            _context = context;
            _applicationContext = applicationContext;
            _featureQueryService = featureQueryService;
            _workItemDao = workItemDao;
            _projectConfigurations = projectConfigurations;
        }

        /// <summary>
        /// Any exception from the repository becomes a JSON object that holds only its message
        /// under error, so callers must check for that property instead of data.
        /// </summary>
        public ActionResult GetWorkItems(string project)
        {
            try
            {

                var items = _backlogItemRepository.GetBacklogItemsUnderBacklog();
                return Json(new { data = items });
            }
            catch (System.Exception e)
            {

                return Json(new { error = e.Message });
            }
        }

        public ActionResult GetIterations(string project)
        {
            var tfsProject = _projectRepository.GetProject(project);
            // Iterations are requested for the current team of the request, with its id converted
            // to a string.
            var iterations = _backlogRepository.GetFlatBacklogList(tfsProject, CurrentTeamId.ToString(), true, false);
            return Json(new { data = iterations });
        }

        public ActionResult GetAreas(string project)
        {
            var tfsProject = _projectRepository.GetProject(project);
            // Areas are looked up by the project's numeric Id, whereas the team settings below use
            // its Guid.
            var areas = _areaRepository.FindAll(tfsProject.Id);
            return Json(new { data = areas });
        }



        public ActionResult GetTeamSettings(string project)
        {
            var tfsProject = _projectRepository.GetProject(project);
            // A new capacity service is built on every call from the work item store provider,
            // with null as its second argument.
            var service = new Core.Tfs.RestServices.RestfulTeamCapacityService(_context, null);
            var teamInfo = service.GetTeamInformation(tfsProject.Guid, CurrentTeamId);
            return Json(new { data = teamInfo });
        }

        public ActionResult GetNothing()
        {
            return Json(new { data = "allo" });
        }

        /// <summary>
        /// Takes no parameters. The project comes from the application context, and its
        /// configuration is looked up by the current project name with an empty second argument.
        /// The root backlog and root area ids are sent alongside the features.
        /// </summary>
        public ActionResult GetFeatures()
        {
            var root = _applicationContext.Project.RootBacklog.Id;
            var areaRoot = _applicationContext.Project.RootArea.Id;
            var features = _featureQueryService.GetAllFeaturesNotDone(_projectConfigurations.GetProjectConfiguration(_applicationContext.Project.CurrentProject.Name, ""));
            return Json(new { data = features, rootBacklogId = root, rootAreaId = areaRoot });
        }

        public ActionResult ExecuteWIQL(string wiql)
        {
            // The query text goes to the DAO unchanged, and the same text is parsed separately to
            // find which fields to copy into the response.
            var result = _workItemDao.ExecuteWIQL(wiql);
            var items = new List<WiqlWorkItem>();

            var selectedFields = GetSelectedFields(wiql);
            // Each result is cast to WorkItem in the foreach. The parsed field list is reused for
            // every item, so the field order in the response follows the SELECT list.
            foreach (Microsoft.TeamFoundation.WorkItemTracking.Client.WorkItem source in result)
            {
                var workItem = new WiqlWorkItem { Id = source.Id, Fields = GetSelectedFields(selectedFields, source.Fields) };
                items.Add(workItem);
            }

            return Json(new { workItems = items });
        }

        /// <summary>
        /// Reads each requested field from the item's field collection by its parsed name; a null
        /// value becomes an empty string and any other value its ToString form.
        /// </summary>
        private List<WiqlField> GetSelectedFields(string[] selectedFields, FieldCollection fields)
        {
            return selectedFields.Select(x => new WiqlField { Name = fields[x].Name, Value = fields[x].Value == null ? string.Empty : fields[x].Value.ToString() })
                                    .ToList();
        }

        /// <summary>
        /// Takes the text between the first "select" and the first "from", matched
        /// case-insensitively, splits it on commas, and trims spaces, then square brackets, from
        /// each name. For example, "SELECT [System.Id], [System.Title] FROM WorkItems" gives a
        /// start of 0 + 6 = 6 and yields System.Id and System.Title.
        /// </summary>
        private string[] GetSelectedFields(string wiql)
        {
            var selectStart = wiql.ToLower().IndexOf("select") + 6; //is 6 long
            var fromStart = wiql.ToLower().IndexOf("from");
            var selectPart = wiql.Substring(selectStart, fromStart - selectStart);
            return selectPart.Split(',').Select(x => x.Trim().Trim('[').Trim(']')).ToArray();
        }
    }

    /// <summary>
    /// Response shape for one WIQL result: the work item id and its selected fields in query order.
    /// </summary>
    public class WiqlWorkItem
    {
        public int Id { get; set; }
        public List<WiqlField> Fields { get; set; }

        public WiqlWorkItem()
        {
            // Starts with an empty list, so Fields on a new instance is not null until it is set
            // otherwise.
            Fields = new List<WiqlField>();
        }
    }

    /// <summary>
    /// One field of a WIQL result, with its value already converted to a string.
    /// </summary>
    public class WiqlField
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
