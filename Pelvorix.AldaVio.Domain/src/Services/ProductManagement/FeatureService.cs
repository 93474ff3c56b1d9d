using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Mappers;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;

namespace Pelvorix.AldaVio.Domain.Services.ProductManagement
{
    /// <summary>
    /// Reads the features of the current project, of the work item type that product management
    /// uses for them, with the backlog items linked under each; a project without that type has
    /// no features.
    /// </summary>
    public class FeatureService : IFeatureService
    {
        private readonly IWorkItemDao workItemDao;
        private readonly IApplicationContext applicationContext;
        private const string HierarchyLinkType = "System.LinkTypes.Hierarchy";
        private readonly IProductManagementConfigurationService productManagementConfigurationService;

        public FeatureService(IWorkItemDao workItemDao, IApplicationContext applicationContext, IProductManagementConfigurationService productManagementConfigurationService)
        {
            this.workItemDao = workItemDao;
            this.applicationContext = applicationContext;
            this.productManagementConfigurationService = productManagementConfigurationService;
        }

        public FeatureCollection FindAll(int iterationId, int areaId)
        {
            // An empty feature type means none is configured, so both finders return an empty
            // collection without querying.
            var featureType = productManagementConfigurationService.GetFeatureType();
            if (string.IsNullOrEmpty(featureType))
                return new FeatureCollection();
            WorkItemLinkInfo[] links;
            // The query fills links through the out parameter, and ToFeatures pairs them with the
            // features by source id.
            var features = workItemDao.GetFeatureWorkItems(applicationContext.Project.CurrentProject, featureType, iterationId, areaId, new List<string>(), out links);
            return ToFeatures(features.Cast<WorkItem>(), links);
        }

        public FeatureCollection FindFeaturesFor(int currentRootIterationId, int currentRootAreaId, IEnumerable<int> backlogItemIds)
        {
            var featureType = productManagementConfigurationService.GetFeatureType();
            // No backlog item ids means no feature can be their parent, so the query is skipped.
            if (string.IsNullOrEmpty(featureType) || !backlogItemIds.Any())
                return new FeatureCollection();
            WorkItemLinkInfo[] links;
            var features = workItemDao.GetFeatureWorkItemsFor(applicationContext.Project.CurrentProject, featureType, out links, backlogItemIds);
            return ToFeatures(features, links);
        }

        /// <summary>
        /// Each item gets the feature as its only parent.
        /// </summary>
        public void LinkToFeature(BacklogItems backlogItems, List<int> backlogItemIds, int featureId)
        {
            // From a child's side, a hierarchy link with the reverse end points to its parent.
            var hierarchy = applicationContext.WorkItemStore.WorkItemLinkTypes[HierarchyLinkType];
            // Only the items listed in backlogItemIds are moved. An id with no matching backlog
            // item is ignored.
            foreach (var backlogItem in backlogItems.Where(item => backlogItemIds.Contains(item.Id)))
            {
                var workItem = workItemDao.GetWorkItem(backlogItem.Id);
                // ToList copies the parent links first, so removing them does not change the
                // collection being enumerated.
                var parentLinks = workItem.WorkItemLinks.Cast<WorkItemLink>().Where(l => l.LinkTypeEnd.ImmutableName == hierarchy.ReverseEnd.ImmutableName).ToList();
                parentLinks.ForEach(l => workItem.WorkItemLinks.Remove(l));
                // Old parents are removed before the feature is added, so the item ends with
                // exactly one parent. Each item is saved on its own, so items saved before a
                // failure stay moved.
                workItem.WorkItemLinks.Add(new WorkItemLink(hierarchy.ReverseEnd, featureId));
                workItemDao.Save(workItem);
            }
        }

        private FeatureCollection ToFeatures(IEnumerable<WorkItem> workItems, IEnumerable<WorkItemLinkInfo> links)
        {
            var project = applicationContext.Project.CurrentProject;
            var features = new FeatureCollection();
            foreach (var workItem in workItems)
            {
                var feature = new Feature(BacklogItemMapper.ToBacklogItem(workItem, project));
                features.Add(feature);
                // Each link whose source is this feature adds its target as a child. A feature
                // with no such link has no children.
                foreach (var link in links.Where(l => l.SourceId == workItem.Id))
                    features.AddChild(feature, link.TargetId);
            }
            return features;
        }
    }
}
