/*
 * Builds statistics for one iteration by combining its work items with the hour burndown chart
 * data for the same iteration. Both lookups are scoped to the area held by the application
 * context. If the burndown call throws InvalidOperationException, empty chart data is used
 * instead, so statistics are still returned.
 */
using System.Linq;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Projects;
using System;

namespace Pelvorix.AldaVio.Domain.Services.Statistics
{
    public class StatisticsService : IStatisticsService
    {
        private readonly IWorkItemDao _workItemDao;
        private readonly IApplicationContext _applicationContext;
        private readonly IHourBurndownService _hourBurndownService;

        /// <summary>
        /// No null checks are made here, so a null dependency only fails once CalculateFor uses it.
        /// </summary>
        public StatisticsService(IWorkItemDao workItemDao, IApplicationContext applicationContext, IHourBurndownService hourBurndownService)
        {
            _workItemDao = workItemDao;
            _applicationContext = applicationContext;
            _hourBurndownService = hourBurndownService;
        }

        /// <summary>
        /// Items come from the application context's current area, not from an area parameter.
        /// </summary>
        public IIterationStatistics CalculateFor(IProject project, int iterationId, bool calculateFirstDayOnly = false)
        {
            // Cast is deferred, so an element that is not a WorkItem throws only when the sequence
            // is enumerated, not here.
            var workItems = _workItemDao.GetAllWorkItems(project, iterationId, _applicationContext.Project.CurrentArea.Id).Cast<Microsoft.TeamFoundation.WorkItemTracking.Client.WorkItem>();
            CategorizedChartData hourBurndownPoints;
            try
            {
                // An empty team id and false are passed for the team arguments of the burndown
                // call.
                hourBurndownPoints = _hourBurndownService.GetHourBurndownPoints(project, string.Empty, false, iterationId, _applicationContext.Project.CurrentArea.Id, calculateFirstDayOnly); 
            }
            catch (InvalidOperationException)
            {
                // Only InvalidOperationException falls back to empty data; any other exception
                // still propagates to the caller.
                hourBurndownPoints = new CategorizedChartData { };
            }

            return new IterationStatistics(workItems, hourBurndownPoints, project);
        }
    }
}
