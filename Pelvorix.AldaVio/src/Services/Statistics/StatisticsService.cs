/*
 * Builds iteration statistics from the iteration's work items in the current area. For the
 * application's current iteration only, it also records whether any cached backlog item can be
 * committed.
 */
using System.Linq;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Daos;
using Pelvorix.AldaVio.Exceptions;
using Pelvorix.AldaVio.Models.Context;
using Pelvorix.AldaVio.Projects;

namespace Pelvorix.AldaVio.Services.Statistics
{
  public class StatisticsService : IStatisticsService
  {
    private readonly IWorkItemDao workItemDao;
    private readonly IBacklogItemCacheService backlogItemCacheService;
    private readonly IApplicationContext applicationContext;

    public StatisticsService(IWorkItemDao workItemDao, IApplicationContext applicationContext, IBacklogItemCacheService backlogItemCacheService)
    {
      this.workItemDao = workItemDao;
      this.backlogItemCacheService = backlogItemCacheService;
      this.applicationContext = applicationContext;
    }

    public IIterationStatistics CalculateFor(IProject project, int iterationId)
    {
      WorkItemLinkInfo[] workItemLinkInfo;
      // The area comes from the application context, not from the arguments, and each result is
      // cast to WorkItem.
      var workItems = from WorkItem workItem in this.workItemDao.GetAllWorkItems(project, iterationId, this.applicationContext.Project.CurrentArea.Id, out workItemLinkInfo)
        select workItem;
      var result = new Statistics.IterationStatistics(workItems, project, iterationId);
      // For any other iteration, HasItemsToCommit keeps its default of false.
      if (iterationId == this.applicationContext.Project.IterationId)
      {
        result.HasItemsToCommit = HasItemsToCommit(project);
      }
      return result;
    }

    private bool HasItemsToCommit(IProject project)
    {
      var transitions = project.TemplateConfiguration.Features.Commitment;
      // This checks the cached current backlog items, not the fetched work items, and stops at the
      // first item that can be committed.
      return this.backlogItemCacheService.GetCurrentBacklogItems().Any(transitions.CanCommitTo);
    }
  }
}
