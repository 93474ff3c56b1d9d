/*
 * Fills the shared application context for a request. Initialize opens a TFS collection connection
 * and work item store as the current user and stores them with the web context, request context
 * and board type. For any board type except AnyBoard, it also resolves the team, project, backlog
 * and area. The providers that read the application context only see these values after Initialize
 * has run.
 */
using System;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.Framework.Client;
using Microsoft.TeamFoundation.Framework.Server;
using Microsoft.TeamFoundation.Server.Core;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Microsoft.VisualStudio.Services.Location.Server;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Tfs;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code
{
    public class ApplicationContextInitializer : IApplicationContextInitializer
    {
        private readonly IContextInitializer _contextProvider;
        private readonly IProjectRepository _projectRepository;
        private readonly IApplicationContext _applicationContext;
        private readonly IAreaRepository _areaRepository;
        private readonly IBacklogRepository _backlogRepository;

        public ApplicationContextInitializer(IProjectRepository projectRepository,
            IApplicationContext applicationContext, IAreaRepository areaRepository, 
            IBacklogRepository backlogRepository, IContextInitializer contextProvider)
        {
            _projectRepository = projectRepository;
            _applicationContext = applicationContext;
            _areaRepository = areaRepository;
            _backlogRepository = backlogRepository;
            _contextProvider = contextProvider;
        }

        public void Initialize(TfsController controller, BoardType boardType)
        {
            _contextProvider.WebContext = controller.TfsWebContext;
            InitializeConnection(controller, out var connection, out var store);
            _applicationContext.TfsTeamProjectCollection = connection;
            _applicationContext.WorkItemStore = store;
            _applicationContext.TfsWebContext = controller.TfsWebContext;
            _applicationContext.View.BoardType = boardType;
            _applicationContext.TfsRequestContext = controller.TfsRequestContext;

            // For AnyBoard the method stops here, so the team, project, backlog and area fields of
            // the context keep whatever values they already held.
            if (boardType == BoardType.AnyBoard)
                return;

            var team = controller.TfsRequestContext.GetRequestTeamOrDefault();
            // ActiveTeam becomes null when the request carries no team.
            var teamId = team?.Id.ToString();

            var project = _projectRepository.GetProject(controller.TfsWebContext.Project.Name);
            var projectContext = _applicationContext.Project;

            projectContext.ActiveTeam = teamId;
            projectContext.CurrentProject = project;
            projectContext.RootBacklog = _backlogRepository.GetRootBacklog(project);
            // GetValidBacklog receives the IterationId held before this call, and the Id of the
            // backlog it returns then overwrites it. Swapping these two lines would pass the wrong
            // value in or leave a stale one stored.
            projectContext.CurrentBacklog = _backlogRepository.GetValidBacklog(project, projectContext.IterationId);
            projectContext.IterationId = projectContext.CurrentBacklog.Id;
            projectContext.RootArea = _areaRepository.FindRootArea(project.Id);
            // Areas follow the same pattern: the stored AreaId is read first, then replaced by the
            // Id of the area the repository returns.
            projectContext.CurrentArea = _areaRepository.GetValidArea(project.Id, projectContext.AreaId);
            projectContext.AreaId = projectContext.CurrentArea.Id;
        }

        public static void InitializeConnection(TfsController tfsController,
            out TfsTeamProjectCollection tfsTeamProjectCollection,
            out WorkItemStore workItemStore)
        {
            // These are declared outside the try so the catch can report how far setup got. Each
            // is logged as an empty string if the failure came before it was set.
            Uri uri = null;
            IdentityDescriptor identity = null;

            try
            {
                IVssRequestContext requestContext = tfsController.TfsWebContext.TfsRequestContext;
                var locationService = requestContext.GetService<ILocationService>();

                // The server's own URL under its server access mapping becomes the address of the
                // collection.
                var selfReferenceUrl = locationService.GetSelfReferenceUrl(requestContext,
                    locationService.GetServerAccessMapping(requestContext));

                uri = new Uri(selfReferenceUrl);
                TeamFoundationIdentity tfsIdentity = tfsController.TfsWebContext.CurrentUserIdentity;
                // The collection is built with the current user's descriptor so it acts on that
                // user's behalf.
                identity = new IdentityDescriptor(tfsIdentity.Descriptor.IdentityType, tfsIdentity.Descriptor.Identifier);

                tfsTeamProjectCollection = new TfsTeamProjectCollection(uri, identity);
                workItemStore = new WorkItemStore(tfsTeamProjectCollection);
            }
            catch (Exception e)
            {
                string uriStr = uri != null ? uri.AbsoluteUri : string.Empty;
                string identityId = identity != null ? identity.Identifier : string.Empty;

                tfsController.LogException(new ApplicationException(
                    $"ApplicationContextInitializer.InitializeConnection exception: Uri=[{uriStr}] ControllerType=[{tfsController.GetType().FullName}] Identifier[{identityId}] Message=[{e.Message}]", e));
                // A bare throw rethrows the original exception with its stack after logging. The
                // caller still fails and gets no out values.
                throw;
            }
            
        }
    }
}
