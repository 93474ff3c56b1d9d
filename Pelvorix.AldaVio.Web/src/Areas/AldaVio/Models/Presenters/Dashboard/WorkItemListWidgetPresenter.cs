/*
 * Builds the dashboard widget that lists work items split into completed and uncompleted. It loads
 * the project for the given name and team to find its story points field. It then keeps only the
 * items that field can be calculated for and groups them by IsNotDone. Each kept item is mapped to
 * a view model carrying its effort from that field and a color from the configuration engine. The
 * subtitle joins the backlog and area names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Domain.Services.Configuration.FeaturesItems;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard
{
    public class WorkItemListWidgetPresenter : IWorkItemListWidgetPresenter
    {
        private readonly IConfigurationEngine configurationEngine;
        private readonly IProjectRepository projectRepository;

        public WorkItemListWidgetPresenter(IConfigurationEngine configurationEngine, IProjectRepository projectRepository)
        {
            this.configurationEngine = configurationEngine;
            this.projectRepository = projectRepository;
        }

        public WorkItemListWidgetViewModel GetWorkItemListWidgetViewModel(BacklogItems backlogItems, string projectName, string team, Backlog backlog, Area area)
        {
            var project = this.projectRepository.GetProject(projectName, team);
            var effortField = project.AldaVioConfiguration.Features.Statistics.StoryPointsField;
            // Grouping on IsNotDone gives at most two keys, true for uncompleted and false for
            // completed; a side with no items has no key.
            var workItemBuckets = backlogItems
                .Where(effortField.CanCalculateFor)
                .GroupBy(b => b.IsNotDone)
                .ToDictionary(
                                g => g.Key,
                                g => g.Select(b => GetWorkItemViewModel(b, effortField)).ToList()
                              );

            // Missing keys fall back to new empty lists, so neither collection is null even when
            // every item, or none, is done.
            return new WorkItemListWidgetViewModel
                {
                    Subtitle = BuildSubtitle(backlog, area),
                    CompletedItems = workItemBuckets.ContainsKey(false) ? workItemBuckets[false] : new List<WorkItemViewModel>(),
                    UncompletedItems = workItemBuckets.ContainsKey(true) ? workItemBuckets[true] : new List<WorkItemViewModel>()
                };
        }

        /// <summary>
        /// Effort is read from the field named by the story points field's ReferenceName and
        /// converted to double; color is chosen by the item's project and type name.
        /// </summary>
        private WorkItemViewModel GetWorkItemViewModel(IBacklogItem backlogItem, FeatureField effortField)
        {
            return new WorkItemViewModel
            {
                Id = backlogItem.Id,
                Title = backlogItem.Title,
                Effort = Convert.ToDouble(backlogItem.Fields[effortField.ReferenceName].Value),
                Color = this.configurationEngine.GetColorFor(backlogItem.Project, backlogItem.BacklogItemType.Name)
            };
        }

        private static string BuildSubtitle(Backlog backlog, Area area)
        {
            // A backlog named "Sprint 3" and an area named "Web" give "Sprint 3 / Web".
            return $"{backlog.Name} / {area.Name}";
        }
    }
}
