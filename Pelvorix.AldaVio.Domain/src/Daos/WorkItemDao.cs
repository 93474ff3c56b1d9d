/*
 * Reads and writes Team Foundation work items through the WorkItemStore inherited from the base
 * DAO. Most hierarchy queries run in two steps: a link query builder returns WorkItemLinkInfo
 * rows, and the target ids of those rows feed an item query that loads only the fields the project
 * configuration reports as used. Iteration and area ids are turned into paths with GetNodePath, or
 * expanded into descendant id lists, before being wrapped in clause objects. The public
 * GetWorkItemsUnderIteration picks one of three query shapes from the application context's
 * filters, and every shape ends in GetIterationWorkItems, which can trim the link set to the query
 * context's requested size. Saves validate first and throw on the first invalid field.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.Server;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using log4net;
using Pelvorix.AldaVio.Domain.Core.ProductBacklog;
using Pelvorix.AldaVio.Domain.Daos.Wiql;
using Pelvorix.AldaVio.Domain.Daos.Wiql.Estimation;
using Pelvorix.AldaVio.Domain.Daos.Wiql.ProductManagement;
using Pelvorix.AldaVio.Domain.Exceptions;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Domain.Services.Team;

namespace Pelvorix.AldaVio.Domain.Daos
{
    public class WorkItemDao : AbstractDao, IWorkItemDao
    {
        /// <summary>
        /// Supplies the team iteration and area id sets that narrow several queries below.
        /// </summary>
        private readonly ITeamConfigurationService teamConfigurationService;
        /// <summary>
        /// Maps work item types to allowed child states for an iteration; a null map skips the
        /// type-overlap check in GetAllWorkItems and GetIterationWorkItems.
        /// </summary>
        private readonly IConfigurationEngine configurationEngine;

        public WorkItemDao(IApplicationContext applicationContext, ITeamConfigurationService teamConfigurationService, IConfigurationEngine configurationEngine) :base(applicationContext)
        {
            this.teamConfigurationService = teamConfigurationService;
            this.configurationEngine = configurationEngine;
        }

        /// <summary>
        /// Runs the WIQL text as given and returns the flat result collection.
        /// </summary>
        public WorkItemCollection ExecuteWIQL(string wiql)
        {
            WorkItemStore store = WorkItemStore;
            var query = new Query(store, wiql);
            return query.RunQuery();
        }

        /// <summary>
        /// The returned item exists only in memory until Save or SaveAll stores it.
        /// </summary>
        public WorkItem CreateWorkItem(int projectId, string workItemType)
        {
            var project = WorkItemStore.Projects.GetById(projectId);
            return project.WorkItemTypes[workItemType].NewWorkItem();
        }

        public WorkItem GetWorkItem(int id)
        {
            return WorkItemStore.GetWorkItem(id);
        }

        /// <summary>
        /// Loads the listed ids with only the columns returned by GetUsedFields for this project.
        /// </summary>
        public WorkItemCollection GetWorkItems(List<int> ids, IProject project)
        {
            var builder = new ItemQueryBuilder(project.AldaVioConfiguration.GetUsedFields(project));
            var query = builder.CreateQuery(WorkItemStore, ids.ToArray());
            return query.RunQuery();
        }

        public void Save(WorkItem item)
        {
            if (!item.IsValid())
            {
                // Only the first invalid field goes into the exception; the cast expects Validate
                // to return Field entries.
                var field = (Field)item.Validate()[0];
                throw new AldaVioInvalidBacklogItemFieldException(item.Id, field.Name, field.Status);
            }

            item.Save();
        }

        /// <summary>
        /// Every item is validated before the batch is sent, so a single invalid item throws before
        /// BatchSave runs and none of the batch is saved.
        /// </summary>
        public void SaveAll(WorkItemCollection workItems)
        {
            var items = new WorkItem[workItems.Count];

            for (int index = 0; index < workItems.Count; index++)
            {
                var workItem = workItems[index];
                Validate(workItem);
                items[index] = workItem;
            }

            BatchSave(items);
        }

        private void BatchSave(WorkItem[] items)
        {
            WorkItemStore.BatchSave(items);
        }

        private static void Validate(WorkItem workItem)
        {
            if (!workItem.IsValid())
            {
                var field = (Field)workItem.Validate()[0];
                throw new AldaVioInvalidBacklogItemFieldException(workItem.Id, field.Name, field.Status);
            }
        }

        /// <summary>
        /// Builds the burndown query for one iteration and area, using the project's work-remaining
        /// field, cloaked state and optional team field.
        /// </summary>
        public IList GetAllWorkItems(IProject project, int iterationId, int areaId)
        {
            var workItemTypes = project.GetVisibleWorkItemTypes(new List<string>());
            var includedWorkItemTypes = configurationEngine.GetAllowedChildStatesByWorkItemType(project, iterationId);

            // Avoids querying when nothing can match: no visible types at all, or an
            // allowed-states map whose keys share no type with the visible types. For example,
            // visible types A and B against map keys only C returns an empty list.
            if (!workItemTypes.Any() || (includedWorkItemTypes != null && !includedWorkItemTypes.Keys.Intersect(workItemTypes).Any()))
                return new ArrayList();

            var wiStore = WorkItemStore;

            string iterationPath = GetNodePath(project.Id, iterationId);
            string areaPath = GetNodePath(project.Id, areaId);

            string workRemainingFieldReferenceName = project.AldaVioConfiguration.Features.Statistics.WorkRemainingField.ReferenceName;

            var cloakedState = project.AldaVioConfiguration.Features.CloakedState.Value;

            // Without a team field configuration both strings stay empty and are passed to the
            // builder as they are; when one exists, the value comes from
            // ApplicationContext.Project rather than the project argument.
            string teamFieldReferenceName = string.Empty;
            string teamField = string.Empty;
            if (project.TeamFieldConfiguration != null)
            {
                teamFieldReferenceName = project.TeamFieldConfiguration.ReferenceName;
                teamField = ApplicationContext.Project.TeamField;
            }
            // Both id-sequence arguments are empty here, whereas the other queries pass team
            // iteration and area ids.
            var query = new BurndownQueryBuilder(iterationPath, areaPath, workRemainingFieldReferenceName, project.GetVisibleWorkItemTypes(), cloakedState, Enumerable.Empty<int>(), Enumerable.Empty<int>(),includedWorkItemTypes, teamFieldReferenceName, teamField);
            return query.CreateQuery(wiStore).RunQuery();
        }

        /// <summary>
        /// Uses the project-wide team iteration and area ids (no team id), excludes no types,
        /// always adds a not-done clause from the done column's states, and passes no
        /// unchanged-since-yesterday clause.
        /// </summary>
        public IList GetAllActiveWorkItems(IProject project, int iterationId, int areaId, string teamField, string teamFieldReferenceName, out WorkItemLinkInfo[] workItemLinkInfos)
        {
            var wiStore = WorkItemStore;
            var storeProject = wiStore.Projects.GetById(project.Id);

            var teamIterationIds = teamConfigurationService.FindTeamIterationIds(storeProject);
            var teamAreaIds = teamConfigurationService.FindTeamAreaIds(storeProject);

            var teamFieldClause = new TeamFieldClause(teamField, teamFieldReferenceName);
            return GetWorkItemsUnderIteration(project, iterationId, areaId, teamFieldClause, teamIterationIds, teamAreaIds, new List<string>(), new NotDoneClause(project.AldaVioConfiguration.TaskBoard.Columns.DoneColumn.ColumnStates), null, out workItemLinkInfos);
        }

        /// <summary>
        /// Uses the configurationEngine argument, not the injected field, to build the
        /// estimated-items query.
        /// </summary>
        public WorkItemCollection GetEstimatedWorkItems(IProject project, IConfigurationEngine configurationEngine)
        {
            var wiStore = WorkItemStore;
            var storeProject = wiStore.Projects.GetById(project.Id);
            var queryBuilder = new EstimatedItemsQueryBuilder(project, configurationEngine);

            var teamIterationIds = teamConfigurationService.FindTeamIterationIds(storeProject);
            var teamAreaIds = teamConfigurationService.FindTeamAreaIds(storeProject);
            Query query = queryBuilder.CreateQuery(wiStore, teamIterationIds, teamAreaIds);
            return query.RunQuery();
        }

        /// <summary>
        /// Chooses one of three query shapes in a fixed order: the selected iterations-and-areas
        /// filter wins, then the hide-other-iterations filter, otherwise a subtree query under the
        /// iteration and area paths.
        /// </summary>
        public IList GetWorkItemsUnderIteration(IProject project, string teamId, bool ignoreTeamClassification, int iterationId, int areaId, string teamField, string teamFieldReferenceName, IApplicationContext applicationContext, out WorkItemLinkInfo[] workItemLinkInfos)
        {
            var storeProject = WorkItemStore.Projects.GetById(project.Id);

            // With ignoreTeamClassification set, the area id list is empty, so no team area
            // restriction is passed on.
            IEnumerable<int> teamAreaIds = (!ignoreTeamClassification) ? teamConfigurationService.FindTeamAreaIds(storeProject, teamId, false) : Enumerable.Empty<int>();

            var excludedWorkItemTypes = applicationContext.Filters.GetExcludedWorkItemTypes();

            // Each optional clause stays null when its filter is off; the builders receive the
            // nulls as they are.
            var notDoneClause = (applicationContext.Filters.NotDoneBacklogItemsFilterActivated()) ? new NotDoneClause(project.AldaVioConfiguration.TaskBoard.Columns.DoneColumn.ColumnStates) : null;
            var teamFieldClause = new TeamFieldClause(teamField, teamFieldReferenceName);
            var unchangedSinceYesterdayClause = (applicationContext.Filters.UnchangedSinceYesterdayFilterActitaved()) ? new UnchangedSinceYesterdayClause() : null;

            if (applicationContext.Filters.SelectedIterationsAndAreasFilterActivated())
            {
                // Team iteration ids are looked up only on the branches that use them.
                var teamIterationIds = (ignoreTeamClassification) ? Enumerable.Empty<int>() : teamConfigurationService.FindTeamIterationIds(storeProject, teamId);
                // Selected iterations and areas are expanded to include all their descendants,
                // then narrowed to the team's ids when the team has any.
                var iterationIds = GetIterationIdsUnderIterationIds(project.Id, teamIterationIds.ToList(), applicationContext.Filters.GetSelectedIterationsFilter());
                var areaIds = GetAreaIdsUnderAreaIds(project.Id, teamAreaIds.ToList(), applicationContext.Filters.GetSelectedAreasFilter());

                return GetWorkItemsInIteration(project, iterationId, new SourceTargetInAreaClause(areaIds), new SourceTargetInIterationClause(iterationIds), teamFieldClause, excludedWorkItemTypes, notDoneClause, unchangedSinceYesterdayClause, out workItemLinkInfos);
            }

            // Matches the exact iteration id given, while areas still match by subtree path
            // limited to the team areas.
            if (applicationContext.Filters.HideBacklogItemsFromOtherIterationsFilterActivated())
                return GetWorkItemsInIteration(project, iterationId, new UnderAreaClause(GetNodePath(project.Id, areaId), teamAreaIds), new SourceTargetInIterationClause(iterationId), teamFieldClause, excludedWorkItemTypes, notDoneClause, unchangedSinceYesterdayClause,
                                               out workItemLinkInfos);

            {
                var teamIterationIds = (ignoreTeamClassification) ? Enumerable.Empty<int>() : teamConfigurationService.FindTeamIterationIds(storeProject, teamId);
                return GetWorkItemsUnderIteration(project, iterationId, areaId, teamFieldClause, teamIterationIds, teamAreaIds, excludedWorkItemTypes, notDoneClause, unchangedSinceYesterdayClause, out workItemLinkInfos);
            }
        }

        /// <summary>
        /// Expands each selected area into itself plus all descendants. Example: selected [5] where
        /// 5 has children 6 and 7 gives [5, 6, 7]; with team areas [6, 9] the result is [6]. With
        /// no team areas the raw list is returned, so overlapping selections keep repeated ids.
        /// </summary>
        private List<int> GetAreaIdsUnderAreaIds(int projectId, List<int> includedAreas, List<int> areaIds)
        {
            var allAreaIds = new List<int>();

            foreach (var areaId in areaIds)
            {
                allAreaIds.AddRange(GetAreaIdsUnder(projectId, areaId));
            }

            return includedAreas.Any() ? allAreaIds.Intersect(includedAreas).Distinct().ToList() : allAreaIds;
        }

        /// <summary>
        /// Same expansion and team intersection as GetAreaIdsUnderAreaIds, applied to iteration
        /// nodes.
        /// </summary>
        private List<int> GetIterationIdsUnderIterationIds(int projectId, List<int> includedIterations, List<int> iterationIds)
        {
            var allIterationIds = new List<int>();

            foreach (var iterationId in iterationIds)
            {
                allIterationIds.AddRange(GetIterationIdsUnder(projectId, iterationId));
            }

            return includedIterations.Any() ? allIterationIds.Intersect(includedIterations).Distinct().ToList() : allIterationIds;
        }

        /// <summary>
        /// Builds path-based subtree clauses for the iteration and area, each limited by the given
        /// id lists, and looks up the allowed child states for this iteration.
        /// </summary>
        private IList GetWorkItemsUnderIteration(IProject project, int iterationId, int areaId, TeamFieldClause teamFieldClause, IEnumerable<int> includedIterations, IEnumerable<int> includedAreas, IEnumerable<string> excludedWorkItemTypes, NotDoneClause notDoneClause, UnchangedSinceYesterdayClause unchangedSinceYesterdayClause, out WorkItemLinkInfo[] workItemLinkInfos)
        {
            var iterationClause = new UnderIterationClause(GetNodePath(project.Id, iterationId), includedIterations);
            var areaClause = new UnderAreaClause(GetNodePath(project.Id, areaId), includedAreas);
            var backlogItemTypes = project.GetVisibleWorkItemTypes(excludedWorkItemTypes);
            var allowedChildStatesByType = configurationEngine.GetAllowedChildStatesByWorkItemType(project, iterationId);

            return GetIterationWorkItems(iterationClause,
                                         areaClause, notDoneClause, unchangedSinceYesterdayClause, teamFieldClause, project,
                                         backlogItemTypes, allowedChildStatesByType, out workItemLinkInfos);
        }

        /// <summary>
        /// Takes caller-built area and iteration clauses, so the selected-ids and exact-iteration
        /// shapes share the rest of the pipeline.
        /// </summary>
        private IList GetWorkItemsInIteration(IProject project, int iterationId, IAreaClause areaClause, IIterationClause iterationClause, TeamFieldClause teamFieldClause, IEnumerable<string> excludedWorkItemTypes, NotDoneClause notDoneClause, UnchangedSinceYesterdayClause unchangedSinceYesterdayClause, out WorkItemLinkInfo[] workItemLinkInfos)
        {
            var backlogItemTypes = project.GetVisibleWorkItemTypes(excludedWorkItemTypes);
            var allowedChildStatesByType = configurationEngine.GetAllowedChildStatesByWorkItemType(project, iterationId);

            return GetIterationWorkItems(iterationClause,
                                         areaClause, notDoneClause, unchangedSinceYesterdayClause, teamFieldClause, project,
                                         backlogItemTypes, allowedChildStatesByType, out workItemLinkInfos);
        }

        private IList GetIterationWorkItems(IIterationClause iterationClause, IAreaClause areaClause,
                                            NotDoneClause notDoneClause,
                                            UnchangedSinceYesterdayClause unchangedSinceYesterdayClause,
                                            TeamFieldClause teamFieldClause, IProject project,
                                            List<string> backlogItemTypes,
                                            Dictionary<string, List<string>> allowedChildStatesByType,
                                            out WorkItemLinkInfo[] workItemLinkInfos)
        {
            // Same early exit as GetAllWorkItems; the out array is still set, so callers always
            // get a non-null link array.
            if (!backlogItemTypes.Any() || (allowedChildStatesByType != null && !allowedChildStatesByType.Keys.Intersect(backlogItemTypes).Any()))
            {
                workItemLinkInfos = new WorkItemLinkInfo[0];
                return new ArrayList();
            }

            var wiStore = WorkItemStore;
            var queryBuilder = new LinkQueryBuilder(iterationClause, areaClause, notDoneClause, unchangedSinceYesterdayClause, teamFieldClause, project.AldaVioConfiguration, backlogItemTypes, allowedChildStatesByType);
            var query = queryBuilder.CreateQuery(wiStore);
            var itemQB = new ItemQueryBuilder(project.AldaVioConfiguration.GetUsedFields(project));

            // The link query runs first; its rows describe the hierarchy and decide which items
            // get loaded.
            workItemLinkInfos = query.RunLinkQuery();

            // When a query context is present, the links are trimmed before the item query, so
            // only the kept items are fetched.
            if (ApplicationContext.QueryContext!=null)
            {
                TakeWorkItems(ApplicationContext.QueryContext, ref workItemLinkInfos);
            }
            
            // Loads the link targets with the project's used fields; the returned list is not
            // ordered to match the links.
            var itemIds = workItemLinkInfos.ToTargetIdArray();
            return itemQB.CreateQuery(wiStore, itemIds)
                         .RunQuery();
        }

        /// <summary>
        /// Builds a tree from source-to-target links and asks it for NumberOfWorkItemsToGet nodes.
        /// The kept link rows replace the array, and the returned and total counts are written onto
        /// the context so callers can compare them.
        /// </summary>
        private static void TakeWorkItems(Models.Context.IWorkItemQueryContext queryContext, ref WorkItemLinkInfo[] workItemLinkInfos)
        {
            var unlimitedTree = NodeTree<WorkItemLinkInfo>.BuildFromLinks(workItemLinkInfos, link => link.SourceId, link => link.TargetId);
            int totalCount;
            int numberOfReturnedItems;
            var limitedTree = unlimitedTree.TakeAtLeastNumerOfNodes(queryContext.NumberOfWorkItemsToGet, out numberOfReturnedItems, out totalCount);
            workItemLinkInfos = limitedTree.Values().ToArray();
            queryContext.NumberOfWorkItemsFetched = numberOfReturnedItems;
            queryContext.TotalNumberOfWorkItems = totalCount;
        }

        /// <summary>
        /// Looks up parent links for a single work item id.
        /// </summary>
        public IEnumerable<WorkItemLinkInfo> GetParentLinksFor(int workItemId)
        {
            var builder = new FindParentLinkQueryBuilder { Ids = new[] { workItemId } };
            var query = builder.CreateQuery(WorkItemStore);
            return query.RunLinkQuery();
        }

        /// <summary>
        /// Serves both iteration and area ids. An id of -1, or one equal to the project id, means
        /// the project root and yields the project name; any other id resolves to that node's full
        /// path.
        /// </summary>
        public string GetNodePath(int projectId, int iterationId)
        {
            var project = WorkItemStore.Projects.GetById(projectId);
            return (iterationId == -1 || project.Id == iterationId) ? project.Name : project.FindNodeInSubTree(iterationId).Path;
        }

        /// <summary>
        /// Product-management links are filtered by iteration and area paths plus team ids; the
        /// item query then loads only link targets of featureWorkItemType.
        /// </summary>
        public WorkItemCollection GetFeatureWorkItems(IProject project, string featureWorkItemType, int iterationId, int areaId, List<string> excludedStates, out WorkItemLinkInfo[] workItemLinkInfos)
        {
            var wi_store = WorkItemStore;
            var store_project = wi_store.Projects.GetById(project.Id);

            var iterationPath = GetNodePath(project.Id, iterationId);
            var areaPath = GetNodePath(project.Id, areaId);

            var teamIterationIds = teamConfigurationService.FindTeamIterationIds(store_project);
            var teamAreaIds = teamConfigurationService.FindTeamAreaIds(store_project);
            var pmLinkQB = new ProductManagementLinkQueryBuilder(project.AldaVioConfiguration, featureWorkItemType, iterationPath, teamIterationIds, areaPath, teamAreaIds, excludedStates);

            var linkQuery = pmLinkQB.CreateQuery(wi_store);
            workItemLinkInfos = linkQuery.RunLinkQuery();

            var itemqb = new ItemsByTypeQueryBuilder(project.AldaVioConfiguration.GetUsedFields(project));
            return itemqb.CreateQuery(wi_store, workItemLinkInfos.ToTargetIdArray(), featureWorkItemType).RunQuery();
        }

        /// <summary>
        /// Finds features linked to the given backlog ids.
        /// </summary>
        public IEnumerable<WorkItem> GetFeatureWorkItemsFor(IProject project, string featureWorkItemType, out WorkItemLinkInfo[] workItemLinkInfos, IEnumerable<int> backlogIds)
        {
            var wi_store = WorkItemStore;
            var pmLinkQB = new FeaturesLinkQueryBuilder(project.AldaVioConfiguration, featureWorkItemType, backlogIds);
            var linkQuery = pmLinkQB.CreateQuery(wi_store);
            workItemLinkInfos = linkQuery.RunLinkQuery();

            int[] featuresIds = workItemLinkInfos.ToTargetIdArray();
            // Returns early when no links were found, so no item query runs with an empty id list;
            // the out array is still set.
            if (!featuresIds.Any()) return Enumerable.Empty<WorkItem>();

            var itemqb = new ItemsByTypeQueryBuilder(project.AldaVioConfiguration.GetUsedFields(project));
            WorkItemCollection collection = itemqb.CreateQuery(wi_store, featuresIds, featureWorkItemType).RunQuery();
            return collection.Cast<WorkItem>();
        }

        /// <summary>
        /// Loads the hierarchy under the source items, limited to visible work item types, so it
        /// can be moved together.
        /// </summary>
        public WorkItemCollection GetWorkItemHierarchyToMove(IProject project, IEnumerable<int> sourceWorkItemIds, out WorkItemLinkInfo[] workItemLinkInfos)
        {
            var wi_store = WorkItemStore;

            var includedWorkItemTypes = project.GetVisibleWorkItemTypes();
            var singleBacklogItemLinkQueryBuilder = new SingleBacklogItemLinkQueryBuilder(project.AldaVioConfiguration, sourceWorkItemIds, includedWorkItemTypes);
            var linkQuery = singleBacklogItemLinkQueryBuilder.CreateQuery(wi_store);
            workItemLinkInfos = linkQuery.RunLinkQuery();

            var itemqb = new ItemQueryBuilder(project.AldaVioConfiguration.GetUsedFields(project));
            var itemQuery = itemqb.CreateQuery(wi_store, workItemLinkInfos.ToTargetIdArray());
            return itemQuery.RunQuery();
        }

        /// <summary>
        /// Lazy iterator: the starting id is yielded before the store is touched. Starting from the
        /// project id walks every iteration root. Example: node 10 with child 11 (which has child
        /// 12) and child 13 yields 10, 11, 12, 13.
        /// </summary>
        private IEnumerable<int> GetIterationIdsUnder(int projectId, int iterationId)
        {
            yield return iterationId;
            var project = WorkItemStore.Projects.GetById(projectId);
            var nodes = (projectId == iterationId) ? project.IterationRootNodes : project.FindNodeInSubTree(iterationId).ChildNodes;

            foreach (var child in GetChildrenNodes(nodes)) yield return child.Id;
        }

        /// <summary>
        /// Same walk as GetIterationIdsUnder, over the area tree.
        /// </summary>
        private IEnumerable<int> GetAreaIdsUnder(int projectId, int areaId)
        {
            yield return areaId;
            var project = WorkItemStore.Projects.GetById(projectId);
            var nodes = (projectId == areaId) ? project.AreaRootNodes : project.FindNodeInSubTree(areaId).ChildNodes;

            foreach (var child in GetChildrenNodes(nodes)) yield return child.Id;
        }

        /// <summary>
        /// Depth-first pre-order: each node is yielded before its descendants, recursing once per
        /// level.
        /// </summary>
        private static IEnumerable<Node> GetChildrenNodes(NodeCollection nodes)
        {
            foreach (Node node in nodes)
            {
                yield return node;

                foreach (var child in GetChildrenNodes(node.ChildNodes)) yield return child;
            }
        }
    }
}
