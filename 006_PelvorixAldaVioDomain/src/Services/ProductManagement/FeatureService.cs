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
        private readonly IProductManagementConfigurationService productManagementConfigurationService;
        private readonly ILinkService linkService;

        public FeatureService(IWorkItemDao workItemDao, IApplicationContext applicationContext, IProductManagementConfigurationService productManagementConfigurationService, ILinkService linkService)
        {
            this.workItemDao = workItemDao;
            this.applicationContext = applicationContext;
            this.productManagementConfigurationService = productManagementConfigurationService;
            this.linkService = linkService;
        }

        public FeatureCollection FindAll(int iterationId, int areaId)
        {
            var featureType = productManagementConfigurationService.GetFeatureType();
            if (string.IsNullOrEmpty(featureType))
                return new FeatureCollection();
            WorkItemLinkInfo[] links;
            var features = workItemDao.GetFeatureWorkItems(applicationContext.Project.CurrentProject, featureType, iterationId, areaId, new List<string>(), out links);
            return ToFeatures(features.Cast<WorkItem>(), links);
        }

        public FeatureCollection FindFeaturesFor(int currentRootIterationId, int currentRootAreaId, IEnumerable<int> backlogItemIds)
        {
            var featureType = productManagementConfigurationService.GetFeatureType();
            if (string.IsNullOrEmpty(featureType) || !backlogItemIds.Any())
                return new FeatureCollection();
            WorkItemLinkInfo[] links;
            var features = workItemDao.GetFeatureWorkItemsFor(applicationContext.Project.CurrentProject, featureType, out links, backlogItemIds);
            return ToFeatures(features, links);
        }

        public void LinkToFeature(BacklogItems backlogItems, List<int> backlogItemIds, int featureId)
        {
            foreach (var backlogItem in backlogItems.Where(item => backlogItemIds.Contains(item.Id)))
                linkService.RelinkItem(backlogItem.Id, featureId);
        }

        private FeatureCollection ToFeatures(IEnumerable<WorkItem> workItems, IEnumerable<WorkItemLinkInfo> links)
        {
            var project = applicationContext.Project.CurrentProject;
            var features = new FeatureCollection();
            foreach (var workItem in workItems)
            {
                var feature = new Feature(BacklogItemMapper.ToBacklogItem(workItem, project));
                features.Add(feature);
                foreach (var link in links.Where(l => l.SourceId == workItem.Id))
                    features.AddChild(feature, link.TargetId);
            }
            return features;
        }
    }
}
