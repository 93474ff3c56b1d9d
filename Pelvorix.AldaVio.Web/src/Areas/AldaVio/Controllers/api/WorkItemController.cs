/*
 * Handles team-scoped JSON requests that create and edit work items. Creation and the
 * allowed-state lookup read the project configuration and use the work item DAO directly. State,
 * iteration, area, business value, effort and remaining work changes are delegated to the work
 * item service. Every change action except ChangeState turns the service's
 * InvalidArgumentValueException, and for the three numeric fields also FormatException, into an
 * ErrorResponse built from the exception message.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using Microsoft.TeamFoundation;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Platform;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Core;
using Pelvorix.AldaVio.Core.Common;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.Tfs;
using Pelvorix.AldaVio.Domain;
using IWorkItemDao = Pelvorix.AldaVio.Core.Tfs.IWorkItemDao;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers.api
{
    /// <summary>
    /// The AldaVio work item API controller.
    /// </summary>
    [RequireTeam]
    [OutputCache(CacheProfile = "NoCache")]
    [SupportedRouteArea(NavigationContextLevels.Project | NavigationContextLevels.Team)]
    public class WorkItemController : ApiControllerBase
    {
        private readonly IProjectConfigurationService _projectConfigurations;
        private readonly IWorkItemService _workItemService;
        private readonly IWorkItemDao _workItemDao;

        public WorkItemController(
            IProjectConfigurationService projectConfigurations,
            IWorkItemDao workItemDao,
            IWorkItemService workItemService
            )
        {
            _projectConfigurations = projectConfigurations;
            _workItemService = workItemService;
            _workItemDao = workItemDao;
        }

        /// <summary>
        /// The command's project name comes from the loaded configuration, not from the raw
        /// parameter. Area and iteration paths are set on the command only when they are non-empty;
        /// otherwise they are left off it.
        /// </summary>
        public ActionResult CreateNew(
            string project,
            string workItemType,
            string title,
            int parentId,
            string areaPath,
            string iterationPath
        )
        {
            var configuration = _projectConfigurations.GetProjectConfiguration(project, "");
            var command = new CreateWorkItemCommand
            {
                Project = configuration.ProjectName,
                Type = workItemType,
                Title = title,
                ParentId = parentId    
            };
            if (areaPath.IsNotEmpty()) command.Set("System.AreaPath", areaPath);
            if (!string.IsNullOrEmpty(iterationPath)) command.Set("System.IterationPath", iterationPath);

            IWorkItem child;
            // A ValidationException from the DAO is not reported as an error. The response still
            // goes out with workItem set to null, so the client has to check for null.
            try
            {
                child = _workItemDao.CreateWorkItem(command);
            }
            catch (ValidationException e)
            {
                child = null;
            }     
            
            return Json(new { workItem = child });
        }



        /// <summary>
        /// Passes the new state straight to the service without any project or configuration lookup
        /// and returns an empty JSON object; exceptions from the service are not caught here.
        /// </summary>
        public ActionResult ChangeState(int workItemId, string value)
        {
            _workItemService.ChangeState(workItemId, value);
            return Json(new { });
        }

        public ActionResult GetAllowedStates(string project, int workItemId)
        {
            var configuration = _projectConfigurations.GetProjectConfiguration(project, "");
            var item = _workItemDao.Get(workItemId);
            // Gets the values the work item allows for System.State, then removes the
            // configuration's HiddenState from them before returning.
            var values = item.GetAllowedValues<string>("System.State");
            values.Remove(configuration.HiddenState);
            return Json(new { states = values });
        }

        public ActionResult ChangeIteration(string project, int workItemId, int iterationId)
        {
            try
            {
                var iterationPath = _workItemService.ChangeIteration(project, workItemId, iterationId);
                // The service returns the new iteration path, which the response sends both whole
                // as path and reduced by TakeLastPath as name.
                return Json(new { path = iterationPath, name = iterationPath.TakeLastPath() });
            }
            catch (InvalidArgumentValueException e)
            {
                return ErrorResponse(e.Message);
            }
        }

        /// <summary>
        /// Works like ChangeIteration but for areas, with the same InvalidArgumentValueException
        /// handling and the same path and name pair in the response.
        /// </summary>
        public ActionResult ChangeArea(string project, int workItemId, int areaId)
        {
            try
            {
                var areaPath = _workItemService.ChangeArea(project, workItemId, areaId);
                return Json(new { name = areaPath.TakeLastPath(), path = areaPath });
            }
            catch (InvalidArgumentValueException e)
            {
                return ErrorResponse(e.Message);
            }
        }

        /// <summary>
        /// The value arrives as a string and is passed on unparsed. A FormatException raised while
        /// the service handles it goes through ErrorResponse just like an invalid argument, and
        /// success returns an empty response body.
        /// </summary>
        public ActionResult ChangeBusinessValue(string project, int workItemId, string value)
        {
            try
            {
                _workItemService.ChangeBusinessValue(project, workItemId, value);
                return new EmptyResult();
            }
            catch (InvalidArgumentValueException e)
            {
                return ErrorResponse(e.Message);
            }
            catch (FormatException e)
            {
                return ErrorResponse(e.Message);
            }
        }



        /// <summary>
        /// Same pattern as ChangeBusinessValue, applied to effort.
        /// </summary>
        public ActionResult ChangeEffort(string project, int workItemId, string value)
        {
            try
            {
                _workItemService.ChangeEffort(project, workItemId, value);
                return new EmptyResult();
            }
            catch (InvalidArgumentValueException e)
            {
                return ErrorResponse(e.Message);
            }
            catch (FormatException e)
            {
                return ErrorResponse(e.Message);
            }
        }

        /// <summary>
        /// Same pattern again for remaining work; both exception types share one response path
        /// through ErrorResponse.
        /// </summary>
        public ActionResult ChangeRemainingWork(string project, int workItemId, string value)
        {
            try
            {
                _workItemService.ChangeRemainingWork(project, workItemId, value);
                return new EmptyResult();
            }
            catch (InvalidArgumentValueException e)
            {
                return ErrorResponse(e.Message);
            }
            catch (FormatException e)
            {
                return ErrorResponse(e.Message);
            }
        }
    }
}
