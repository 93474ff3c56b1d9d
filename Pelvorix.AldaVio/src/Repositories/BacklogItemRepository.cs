using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.Server;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Daos;
using Pelvorix.AldaVio.Models;
using Pelvorix.AldaVio.Models.Context;
using Pelvorix.AldaVio.Projects;
using Pelvorix.AldaVio.Services.Actions;
using Pelvorix.AldaVio.Exceptions;
using Pelvorix.AldaVio.Mappers;
using log4net;
using Pelvorix.AldaVio.Services.Reporting;

namespace Pelvorix.AldaVio.Repositories
{
    /// <summary>
    /// Maps backlog items to and from server work items. Changes are saved first and the models are
    /// then refreshed from the saved work items.
    /// </summary>
    public class BacklogItemRepository:IBacklogItemRepository
    {
        private readonly IWorkItemDao workItemDao;
        private readonly IProjectRepository projectRepository;
        private readonly IApplicationContext applicationContext;
        private static readonly ILog logger = LogManager.GetLogger("AldaVioLoggerSpecific");

        /// <summary>
        /// Initializes a new instance of the <see cref="BacklogItemRepository"/> class.
        /// </summary>
        /// <param name="workItemDao">The work item dao.</param>
        /// <param name="projectRepository">The project repository.</param>
        /// <param name="applicationContext">The application context.</param>
        public BacklogItemRepository(IWorkItemDao workItemDao, IProjectRepository projectRepository, IApplicationContext applicationContext)
        {
            this.workItemDao = workItemDao;
            this.applicationContext = applicationContext;
            this.projectRepository = projectRepository;
        }

        /// <summary>
        /// The list must be non-empty, because the project of the first item is used to fetch every
        /// work item. Ids must be unique, because Single throws on duplicates or on an id the
        /// server did not return.
        /// </summary>
        public void UpdateAll(List<IBacklogItem> backlogItems)
        {
            List<int> backlogItemIds = backlogItems.ConvertAll(bi => bi.Id);
            WorkItemCollection tfsWorkItems = this.workItemDao.GetWorkItems(backlogItemIds, backlogItems[0].Project);
            foreach(WorkItem workItem in tfsWorkItems)
            {
                var backlogItem = backlogItems.Single(bi => bi.Id == workItem.Id);
                Mapper.Update(workItem).With(backlogItem, backlogItem.Project.TemplateConfiguration);
            }
            // All items are saved in one call, and only after every one has been mapped.
            this.workItemDao.SaveAll(tfsWorkItems);
            // Models are refreshed only after the save, so they pick up whatever the save wrote
            // onto the work items.
            foreach(WorkItem tfsWorkItem in tfsWorkItems)
            {
                var backlogItem = backlogItems.Single(bi => bi.Id == tfsWorkItem.Id);
                BacklogItemMapper.RefreshFrom(backlogItem, tfsWorkItem);
            }

        }

        /// <summary>
        /// Saves a Backlog Item to the TFS repository.
        /// Will create a new Backlog Item if a valid Backlog Item ID is not provided.
        /// The Backlog Item Model will only be updated with the required TFS meta data, so the caller of this function will be need to update their tfsWorkItem with regards to names, title, comments, etc.
        /// </summary>
        /// <param name="backlogItem"></param>
        public int Save(IBacklogItem backlogItem)
        {
            // An Id of 0 marks a model that has no work item yet.
            if(backlogItem.Id == 0)
                Create(backlogItem);
            else
                Update(backlogItem);
            
            // The Id is read after Create or Update, so it reflects whatever the refresh wrote
            // back onto the model.
            return backlogItem.Id;
        }

        /// <summary>
        /// Saves a patch's worth of items and actions to the server, in one hit.
        /// The Backlog Item Model will only be updated with the required TFS meta data, so the caller of this function will be need to update their tfsWorkItem with regards to names, title, comments, etc.
        /// </summary>
        /// <param name="backlogItem"></param>
        /// <param name="actions"></param>
        public void Save(IBacklogItem backlogItem, IEnumerable<IWorkItemAction> actions)
        {
            WorkItem workItem = workItemDao.GetWorkItem(backlogItem.Id);
            // Actions run in sequence order on the same work item, and nothing is saved until all
            // of them have run.
            foreach(IWorkItemAction action in actions)
                action.Execute(workItem);
            workItemDao.Save(workItem);
            BacklogItemMapper.RefreshFrom(backlogItem, workItem);
        }

        public IBacklogItem Duplicate(IBacklogItem backlogItem)
        {
            var workItem = workItemDao.CreateWorkItem(backlogItem.Project.Id, backlogItem.BacklogItemType.Name);
            // State is not copied, so the new work item keeps the state it was created with. The
            // source model is left unchanged.
            Mapper.Update(workItem).IgnoreFields(new[] { CoreField.State }).With(backlogItem, backlogItem.Project.TemplateConfiguration, true);
            workItemDao.Save(workItem);
            return BacklogItemMapper.ToBacklogItem(workItem, backlogItem.Project);
        }

        private void Create(IBacklogItem backlogItem)
        {
            WorkItem workItem = workItemDao.CreateWorkItem(backlogItem.Project.Id, backlogItem.BacklogItemType.Name);
            UpdateWorkItem(backlogItem, workItem);
        }

        private void Update(IBacklogItem backlogItem)
        {
            WorkItem workItem = workItemDao.GetWorkItem(backlogItem.Id);
            UpdateWorkItem(backlogItem, workItem);
        }

        private void UpdateWorkItem(IBacklogItem backlogItem, WorkItem workItem)
        {
            // The mapper's result replaces the local reference, and that result is what gets saved
            // and refreshed from.
            workItem = Mapper.Update(workItem).With(backlogItem, backlogItem.Project.TemplateConfiguration);

            this.workItemDao.Save(workItem);

            BacklogItemMapper.RefreshFrom(backlogItem, workItem);
        }

        /// <summary>
        /// Gets the backlog item.
        /// </summary>
        /// <param name="backlogItemId">The backlog item id.</param>
        /// <returns></returns>
        public IBacklogItem GetBacklogItem(int backlogItemId)
        {
            try
            {
                WorkItem workItem = this.workItemDao.GetWorkItem(backlogItemId);
                IProject project = this.projectRepository.GetProjectById(workItem.Project.Id);
                return BacklogItemMapper.ToBacklogItem(workItem, project);
            }
            catch(Exception ex)
            {
                // Any failure, including the project lookup, surfaces as AldaVioException with
                // the id and the original exception as inner.
                throw new AldaVioException("The repository isn't able to load the backlogItem with backlogItemId =" + backlogItemId, ex);
            }
        }

        /// <summary>
        /// Gets the backlog items under backlog for a specific project.
        /// </summary>
        /// <param name="project"></param>
        /// <param name="applicationContext"></param>
        /// <returns>List of IBacklogItems</returns>
        public BacklogItems GetBacklogItemsUnderBacklog(IProject project, IApplicationContext applicationContext)
        {
            WorkItemLinkInfo[] workItemLinkInfos;
            IList workItemCollection = this.workItemDao.GetWorkItemsUnderIteration(project, applicationContext, out workItemLinkInfos);

            return ConvertWorkItemListToBacklogItemList(project, workItemCollection, workItemLinkInfos);
        }

        public BacklogItems GetBacklogItemsFromBacklog(int projectId, int backlogId)
        {    
            IProject project = this.projectRepository.GetProjectById(projectId);
            WorkItemLinkInfo[] workItemLinkInfos;
            WorkItemCollection workItems = this.workItemDao.GetWorkItemsInIteration(project, backlogId, out workItemLinkInfos);
            return ConvertWorkItemListToBacklogItemList(project, workItems, workItemLinkInfos);
        }

        /// <summary>
        /// Gets all the Deleted Backlog Items in the current project
        /// </summary>
        /// <param name="applicationContext"></param>
        /// <returns></returns>
        public BacklogItems GetDeletedBacklogItems(IApplicationContext applicationContext)
        {
            var project = applicationContext.Project.CurrentProject;
            var cloakedState = project.TemplateConfiguration.Features.CloakedState.Value;
            WorkItemLinkInfo[] workItemLinkInfos;
            IList tfsWorkItemCollection = this.workItemDao.GetBacklogItemsForState(cloakedState, applicationContext, out workItemLinkInfos);
            return ConvertWorkItemListToBacklogItemList(project, tfsWorkItemCollection, workItemLinkInfos);
        }

        /// <summary>
        /// Gets all the backlog items which are located in the estimation zone.
        /// </summary>
        /// <returns></returns>
        public Dictionary<double, BacklogItems> GetEstimationZoneBacklogItems()
        {
            var project = applicationContext.Project.CurrentProject;
            WorkItemLinkInfo[] workItemLinkInfos;
            var workItems = this.workItemDao.GetAllActiveWorkItems(project, project.Id, project.Id, out workItemLinkInfos);
            var effortField = project.ConfigurationEngine.GetEffortField();
            // Items whose type lacks the effort field are excluded. A null effort counts as 0, so
            // only an exact zero or a missing value lands here.
            var zeroEffortWorkItems =
                workItems
                .Cast<WorkItem>()
                .Where(workItem => workItem.Fields.Contains(effortField) && Math.Abs(Convert.ToDouble(workItem[effortField] ?? 0) - 0) < double.Epsilon);

            var estimationZone = GetEstimatedBacklogItems();
            // Key 0 is written after the fixed scale is built, and it is the only bucket that
            // keeps only not-done items. It holds every such item, where scale buckets are capped
            // at two.
            estimationZone[0] = new BacklogItems(ConvertWorkItemListToBacklogItemList(project, zeroEffortWorkItems.ToList(), workItemLinkInfos).Where(bi => bi.IsNotDone).ToList());
            return estimationZone;
        }

        /// <summary>
        /// Gets all the descendant backlog items (just one level below) of the source backlog items.
        /// </summary>
        /// <param name="sourceBacklogItemIds">Ids of the source backlog items.</param>
        /// <returns></returns>
        public BacklogItems GetDescendantBacklogItems(List<int> sourceBacklogItemIds)
        {
            var project = applicationContext.Project.CurrentProject;
            WorkItemLinkInfo[] workItemLinkInfos;
            var tfsWorkItemCollection = this.workItemDao.GetDescendantWorkItems(project, applicationContext, sourceBacklogItemIds, out workItemLinkInfos);
            return ConvertWorkItemListToBacklogItemList(project, tfsWorkItemCollection, workItemLinkInfos);
        }

        private Dictionary<double, BacklogItems> GetEstimatedBacklogItems()
        {
            var project = applicationContext.Project.CurrentProject;
            var workItems = workItemDao.GetEstimatedWorkItems(project, project.ConfigurationEngine);

            var effortField = project.ConfigurationEngine.GetEffortField();
            var estimationZone = new Dictionary<double, BacklogItems>();
            // Fixed effort scale. An effort off this scale, such as 4, falls in no bucket, and a
            // null effort converts to 0, which is not on the scale.
            var efforts = new double[] { 0.5, 1, 2, 3, 5, 8, 13, 20, 40, 100 };
            foreach(var effort in efforts)
            {
                // Copied into a local so the deferred filter captures this iteration's value.
                var effortValue = effort;
                var workItemsWithEffort = workItems.Cast<WorkItem>().Where(workItem => Math.Abs(Convert.ToDouble(workItem[effortField]) - effortValue) < double.Epsilon);

                // At most two examples per effort value. For example, five items at 3 still give a
                // bucket of two.
                var backlogItems = workItemsWithEffort.Select(workItem => BacklogItemMapper.ToBacklogItem(workItem, project)).Take(2);
                estimationZone[effort] = new BacklogItems(backlogItems);
            }
            return estimationZone;
        }

        /// <summary>
        /// the call backlog fixups for each backlog item in the workitemcollection supplied
        /// </summary>
        /// <param name="project">The project that the backlog items are belong too</param>
        /// <param name="collection">The backlog item tfs work item collecton</param>
        /// <param name="workItemLinkInfos">The work item link ids</param>
        /// <returns></returns>
        private BacklogItems ConvertWorkItemListToBacklogItemList(IProject project, IList collection, IEnumerable<WorkItemLinkInfo> workItemLinkInfos)
        {
            // ActualCount is the count before unmappable items are dropped and before the
            // 1000-item cap, so it can exceed the number of items returned.
            return new BacklogItems(ConvertWorkItems(project, collection, workItemLinkInfos)) { ActualCount = collection.Count };
        }

        /// <summary>
        /// Converts the work items.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="collection">The collection.</param>
        /// <param name="workItemLinkInfos">The work item link infos.</param>
        private IEnumerable<IBacklogItem> ConvertWorkItems(IProject project, IEnumerable collection, IEnumerable<WorkItemLinkInfo> workItemLinkInfos)
        {
            var backlogItems = GetBacklogItems(workItemLinkInfos, collection, project);
            // Results are capped at 1000 unless ShowAllItems is set.
            if(!applicationContext.Project.ShowAllItems)
                return backlogItems.Take(1000);

            // ShowAllItems is one-shot. It is cleared as soon as this method runs, before the lazy
            // sequence is enumerated, so the next call is capped again.
            applicationContext.Project.ShowAllItems = false;
            return backlogItems;
        }

        /// <summary>
        /// Iterator: nothing runs until the result is enumerated, and the link tables are rebuilt
        /// on each enumeration.
        /// </summary>
        private static IEnumerable<IBacklogItem> GetBacklogItems(IEnumerable<WorkItemLinkInfo> workItemLinkInfos, IEnumerable collection, IProject project)
        {
            // Entries with SourceId 0 carry no parent and are skipped.
            var relatedLinksWithSource = workItemLinkInfos.Where(l => l.SourceId != 0).ToList();
            var sourceIds = relatedLinksWithSource.Select(l => l.SourceId).ToList();
            var childParentRelationships = new Dictionary<int, int>();

            foreach(var workItemLink in relatedLinksWithSource)
            {
                // A child keeps only its first parent. Later links for the same child are logged
                // and ignored.
                if(childParentRelationships.ContainsKey(workItemLink.TargetId))
                    logger.ErrorFormat("Work item #{0} is already linked to parent work item #{1}. Trying to add a link to another parent work item (#{2}) failed.", 
                        workItemLink.TargetId, childParentRelationships[workItemLink.TargetId], workItemLink.SourceId);
                else
                    childParentRelationships.Add(workItemLink.TargetId, workItemLink.SourceId);
            }

            foreach(WorkItem workItem in collection)
            {
                var backlogItem = BacklogItemMapper.ToBacklogItem(workItem, project, sourceIds, childParentRelationships);
                // An item the mapper cannot convert is dropped, and its links are pruned. Later
                // items in the loop are then mapped as if it were neither a parent nor a child.
                if(backlogItem == null)
                {
                    if(sourceIds.Contains(workItem.Id))
                        sourceIds.Remove(workItem.Id);
                    if(childParentRelationships.ContainsKey(workItem.Id))
                        childParentRelationships.Remove(workItem.Id);
                    var workItemIdsToRemove = childParentRelationships.Where(kvp => kvp.Value == workItem.Id).Select(kvp => kvp.Key).ToList();
                    foreach(var id in workItemIdsToRemove)
                    {
                        childParentRelationships.Remove(id);
                    }
                    continue;
                }
                yield return backlogItem;                
            }
        }
    }
}
