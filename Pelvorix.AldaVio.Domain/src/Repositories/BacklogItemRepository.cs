/*
 * Moves data between domain backlog items and work items. Reads go through the work item DAO and
 * BacklogItemMapper, and writes go through Mapper, after which most write paths refresh the
 * backlog item from the saved work item. The backlog, move and estimation queries all hand DAO
 * results and link infos to ConvertWorkItemListToBacklogItemList. That method builds parent/child
 * maps, caps the item count by board type, applies the unchanged-since-yesterday filter and
 * detaches items outside the project. The estimation board groups items under a fixed scale of
 * effort values, with key 0 holding unestimated items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Exceptions;
using Pelvorix.AldaVio.Domain.Mappers;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services.Actions;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Castle.Core.Internal;
using Pelvorix.AldaVio.Domain.CommonExtensions;

namespace Pelvorix.AldaVio.Domain.Repositories
{
  public class BacklogItemRepository : IBacklogItemRepository
  {
    /// <summary>
    /// Shared by all instances; used to report a work item that links to more than one parent.
    /// </summary>
    private static readonly log4net.ILog logger = log4net.LogManager.GetLogger("AldaVioLoggerSpecific");
    private readonly IWorkItemDao workItemDao;
    private readonly IProjectRepository projectRepository;
    private readonly IApplicationContext applicationContext;
    private readonly IConfigurationEngine configurationEngine;

    public BacklogItemRepository(
      IWorkItemDao workItemDao,
      IProjectRepository projectRepository,
      IApplicationContext applicationContext,
      IConfigurationEngine configurationEngine)
    {
      this.workItemDao = workItemDao;
      this.applicationContext = applicationContext;
      this.configurationEngine = configurationEngine;
      this.projectRepository = projectRepository;
    }

    /// <summary>
    /// The list must not be empty, because the DAO is queried with the first item's project for all
    /// ids. Single throws if two backlog items share an id or a returned work item has no matching
    /// backlog item. Every work item is saved in one call before any backlog item is refreshed, so
    /// the refresh reads the saved state.
    /// </summary>
    public void UpdateAll(List<IBacklogItem> backlogItems)
    {
      var backlogItemIds = backlogItems.ConvertAll(bi => bi.Id);
      var workItemCollection = this.workItemDao.GetWorkItems(backlogItemIds, backlogItems[0].Project);
      foreach (WorkItem workItem in workItemCollection)
      {
        var backlogItemToUpdate = backlogItems.Single(bi => bi.Id == workItem.Id);
        Mapper.Update(workItem).With(backlogItemToUpdate, backlogItemToUpdate.Project.AldaVioConfiguration);
      }
      this.workItemDao.SaveAll(workItemCollection);
      foreach (WorkItem workItem in workItemCollection)
      {
        var backlogItem = backlogItems.Single(bi => bi.Id == workItem.Id);
        BacklogItemMapper.RefreshFrom(backlogItem, workItem);
      }
    }

    /// <summary>
    /// An Id of 0 marks a new item. Id is read only after the save because RefreshFrom copies the
    /// saved work item back, so a created item returns its new id instead of 0.
    /// </summary>
    public int Save(IBacklogItem backlogItem)
    {
      if (backlogItem.Id == 0)
        this.Create(backlogItem);
      else
        this.Update(backlogItem);
      return backlogItem.Id;
    }

    /// <summary>
    /// Actions run in the given order against one loaded work item, which is then saved once, so
    /// each action sees the changes of the ones before it.
    /// </summary>
    public void Save(IBacklogItem backlogItem, IEnumerable<IWorkItemAction> actions)
    {
      var workItem = this.workItemDao.GetWorkItem(backlogItem.Id);
      foreach (IWorkItemAction action in actions)
      {
        action.Execute(workItem);
      }
      this.workItemDao.Save(workItem);
      BacklogItemMapper.RefreshFrom(backlogItem, workItem);
    }

    /// <summary>
    /// Creates a work item of the same type in the same project and copies every mapped field
    /// except State. The source backlog item is left unchanged, and the copy is returned as a new
    /// backlog item.
    /// </summary>
    public IBacklogItem Duplicate(IBacklogItem backlogItem)
    {
      WorkItem newWorkItem = this.workItemDao.CreateWorkItem(backlogItem.Project.Id, backlogItem.BacklogItemType.Name);
      Mapper.Update(newWorkItem).IgnoreFields(CoreField.State).With(backlogItem, backlogItem.Project.AldaVioConfiguration);
      this.workItemDao.Save(newWorkItem);
      return BacklogItemMapper.ToBacklogItem(newWorkItem, backlogItem.Project);
    }

    private void Create(IBacklogItem backlogItem)
    {
      WorkItem workItem = this.workItemDao.CreateWorkItem(backlogItem.Project.Id, backlogItem.BacklogItemType.Name);
      this.UpdateWorkItem(backlogItem, workItem);
    }

    private void Update(IBacklogItem backlogItem)
    {
      WorkItem workItem = this.workItemDao.GetWorkItem(backlogItem.Id);
      this.UpdateWorkItem(backlogItem, workItem);
    }

    private void UpdateWorkItem(IBacklogItem backlogItem, WorkItem workItem)
    {
      // The work item returned by the mapper is the one saved and refreshed from.
      workItem = Mapper.Update(workItem).With(backlogItem, backlogItem.Project.AldaVioConfiguration);
      this.workItemDao.Save(workItem);
      BacklogItemMapper.RefreshFrom(backlogItem, workItem);
    }

    /// <summary>
    /// Any failure, including a missing project or parent lookup, is rethrown as AldaVioException
    /// carrying the requested id.
    /// </summary>
    public IBacklogItem GetBacklogItem(int backlogItemId)
    {
      try
      {
        var workItem = this.workItemDao.GetWorkItem(backlogItemId);
        var project = this.projectRepository.GetProject(workItem.Project.Id);
        var backlogItem = BacklogItemMapper.ToBacklogItem(workItem, project);
        backlogItem.ParentId = this.GetParentId(backlogItemId);
        return backlogItem;
      }
      catch (Exception ex)
      {
        throw new AldaVioException("The repository isn't able to load the backlogItem with backlogItemId =" + backlogItemId, ex);
      }
    }

    /// <summary>
    /// Returns the TargetId of the last link whose SourceId is the item, or 0 when no link matches.
    /// </summary>
    public int GetParentId(int backlogItemId)
    {
      var workItemLinkInfos = this.workItemDao.GetParentLinksFor(backlogItemId);
      int parentId = 0;
      foreach (var workItemLinkInfo in workItemLinkInfos)
      {
        if (workItemLinkInfo.SourceId == backlogItemId)
          parentId = workItemLinkInfo.TargetId;
      }
      return parentId;
    }

    /// <summary>
    /// Queries with the current context, an empty team and team classification on. The team field
    /// reference name stays empty when the project has no team field configuration.
    /// </summary>
    public BacklogItems GetBacklogItemsUnderBacklog()
    {
      string teamFieldReferenceName = string.Empty;

      if (this.applicationContext.Project.CurrentProject.TeamFieldConfiguration != null)
      {
        teamFieldReferenceName = this.applicationContext.Project.CurrentProject.TeamFieldConfiguration.ReferenceName;
      }
      return this.GetBacklogItemsUnderBacklog(this.applicationContext.Project.CurrentProject.Name, string.Empty, false, this.applicationContext.Project.IterationId, this.applicationContext.Project.AreaId, this.applicationContext.Project.TeamField, teamFieldReferenceName);
    }

    public BacklogItems GetBacklogItemsUnderBacklog(string projectName, string team, bool ignoreTeamClassification, int iterationId, int areaId, string teamField, string teamFieldReferenceName)
    {
      WorkItemLinkInfo[] workItemLinkInfos;

      var project = this.projectRepository.GetProject(projectName, team);

      var workItems = this.workItemDao.GetWorkItemsUnderIteration(project, team, ignoreTeamClassification, iterationId, areaId, teamField, teamFieldReferenceName, this.applicationContext, out workItemLinkInfos);

      return this.ConvertWorkItemListToBacklogItemList(project, workItems, workItemLinkInfos);
    }

    public BacklogItems GetBacklogItemHierarchyToMove(IEnumerable<int> backlogItemIds)
    {
      var project = this.applicationContext.Project.CurrentProject;

      WorkItemLinkInfo[] workItemLinkInfos;

      var workItemCollection = this.workItemDao.GetWorkItemHierarchyToMove(project, backlogItemIds, out workItemLinkInfos);

      return this.ConvertWorkItemListToBacklogItemList(project, workItemCollection, workItemLinkInfos);
    }

    /// <summary>
    /// Returns one entry per effort value on the fixed scale, plus key 0 for visible items whose
    /// effort is zero or unset.
    /// </summary>
    public Dictionary<double, BacklogItems> GetEstimationBoardBacklogItems()
    {
      var project = this.applicationContext.Project.CurrentProject;

      WorkItemLinkInfo[] workItemLinkInfos;

      var teamFieldReferenceName = project.TeamFieldConfiguration == null ? string.Empty : project.TeamFieldConfiguration.ReferenceName;

      var workItems = this.workItemDao.GetAllActiveWorkItems(project, this.applicationContext.Project.IterationId, this.applicationContext.Project.AreaId, this.applicationContext.Project.TeamField,
        teamFieldReferenceName, out workItemLinkInfos);

      var effortField = this.configurationEngine.GetEffortField();
      var visibleWorkItemTypes = this.configurationEngine.GetVisibleWorkItemTypes();

      // A null effort counts as 0 through "?? 0", and the epsilon comparison keeps only exact
      // zeros. With no effort field configured, no item qualifies.
      var noEffortWorkItems = string.IsNullOrEmpty(effortField)
        ? Enumerable.Empty<WorkItem>()
        : workItems.Cast<WorkItem>().Where(workItem => visibleWorkItemTypes.Any(vwit => vwit.Name == workItem.Type.Name)
                                                       && workItem.Fields.Contains(effortField)
                                                       && Math.Abs(Convert.ToDouble(workItem[effortField] ?? 0) - 0) < double.Epsilon);

      var backlogItemsByEffort = GetEstimatedBacklogItems(effortField, visibleWorkItemTypes);

      // Key 0 is overwritten after the scale is built, and only items that are not done are kept
      // there.
      backlogItemsByEffort[0] = new BacklogItems(this.ConvertWorkItemListToBacklogItemList(project, noEffortWorkItems.ToList(), workItemLinkInfos).Where(bi => bi.IsNotDone).ToList());

      return backlogItemsByEffort;
    }

    private Dictionary<double, BacklogItems> GetEstimatedBacklogItems(string effortField, VisibleWorkItemTypes visibleWorkItemTypes)
    {
      var project = this.applicationContext.Project.CurrentProject;
      var allEstimatedWorkItems = this.workItemDao.GetEstimatedWorkItems(project, this.configurationEngine);

      var resultDictionary = new Dictionary<double, BacklogItems>();

      // Items whose effort is off this scale, such as 4, appear under no key.
      var effortPossibleValues = new double[] {0.5, 1, 2, 3, 5, 8, 13, 20, 40, 100};

      foreach (var effortPossibleValue in effortPossibleValues)
      {
        var workItems = string.IsNullOrEmpty(effortField)
          ? Enumerable.Empty<WorkItem>()
          : allEstimatedWorkItems.Cast<WorkItem>().Where(workItem => visibleWorkItemTypes.Any(vwit => vwit.Name == workItem.Type.Name)
                                                                     && workItem.Fields.Contains(effortField)
                                                                     && Math.Abs(Convert.ToDouble(workItem[effortField]) - effortPossibleValue) < double.Epsilon);

        // At most two items are kept per effort value, so each key holds a sample rather than the
        // full set.
        resultDictionary[effortPossibleValue] = new BacklogItems(workItems.Select(i => BacklogItemMapper.ToBacklogItem(i, project)).Take(2).ToList());
      }
      return resultDictionary;
    }

    private BacklogItems ConvertWorkItemListToBacklogItemList(IProject project, IList workItems, IEnumerable<WorkItemLinkInfo> workItemLinkInfos)
    {
      // ActualCount is the raw count before the cap and the filter. For example, 500 work items
      // with a maximum of 200 give at most 200 backlog items but an ActualCount of 500.
      var applyUnchangedSinceYesterdayFilter = this.applicationContext.Filters.UnchangedSinceYesterdayFilterActitaved();

      var backlogItems = GetBacklogItems(
        workItemLinkInfos,
        workItems,
        project,
        applyUnchangedSinceYesterdayFilter,
        this.MaximumWorkItemsToTake(project));

      return new BacklogItems(backlogItems) { ActualCount = workItems.Count };
    }

    /// <summary>
    /// Estimation and Other boards get null, which means no cap. Every other board uses the
    /// project's configured maximum.
    /// </summary>
    private int? MaximumWorkItemsToTake(IProject project)
    {
      return this.applicationContext.View.BoardType != BoardType.Estimation
             && this.applicationContext.View.BoardType != BoardType.Other
        ? (int?)project.AldaVioConfiguration.Features.Querying.MaximumWorkItems
        : null;
    }

    private static IEnumerable<IBacklogItem> GetBacklogItems(
      IEnumerable<WorkItemLinkInfo> workItemLinkInfos, IList workItems, IProject project, bool applyUnchangedSinceYesterdayFilter, int? maximumWorkItemsToTake)
    {
      // In these links SourceId is the parent and TargetId the child, and links with SourceId 0
      // have no parent. parents can repeat an id once per child, and children maps each child to
      // its first parent, while later parents are only logged.
      var relations = workItemLinkInfos.Where(l => l.SourceId != 0).ToList();
      var parents = relations.Select(l => l.SourceId).ToList();
      var children = new Dictionary<int, int>();
      foreach (var relation in relations)
      {
        if (children.ContainsKey(relation.TargetId))
          logger.ErrorFormat("Work item #{0} is already linked to parent work item #{1}. Trying to add a link to another parent work item (#{2}) failed.",
            relation.TargetId,
            children[relation.TargetId],
            relation.SourceId);
        else
          children.Add(relation.TargetId, relation.SourceId);
      }

      var itemsOutsideProject = new List<int>();

      // The cap is applied in query order before mapping and filtering, so the result can hold
      // fewer items than the cap.
      var workItemCollection = maximumWorkItemsToTake != null
        ? workItems.Cast<WorkItem>().Take(maximumWorkItemsToTake.Value).ToList()
        : workItems.Cast<WorkItem>().ToList();

      // Null mappings are dropped. With the filter active, an item stays only if it has children
      // or changed within the last 24 hours. itemsOutsideProject is passed to the mapper and read
      // in the loop below.
      var backlogItems = new BacklogItems(workItemCollection
        .Select(workItem => BacklogItemMapper.ToBacklogItem(workItem, project, parents, children, itemsOutsideProject))
        .Where(backlogItem => backlogItem != null && (!applyUnchangedSinceYesterdayFilter || backlogItem.HasChildren || backlogItem.ChangedDate >= DateTime.Now.AddDays(-1))));

      // For each item outside the project, its parent's HasChildren is recomputed without it, and
      // its children become top-level with ParentId 0. For example, parent 10 with children 11
      // (outside) and 12 keeps HasChildren through 12, but with only 11 it becomes false.
      foreach (var itemId in itemsOutsideProject)
      {
        var parentId = children.ContainsKey(itemId) ? children[itemId] : 0;
        var parentBacklogItem = parentId == 0 ? null : backlogItems.GetById(parentId);
        var isParent = parents.Contains(itemId);
        if (parentBacklogItem != null)
          parentBacklogItem.HasChildren = backlogItems.Any(bi => bi.ParentId == parentId && bi.Id != itemId);
        if (isParent)
          backlogItems.Where(bi => bi.ParentId == itemId).ForEach(bi => bi.ParentId = 0);
      }
      return backlogItems;
    }
  }
}
