/*
 * Turns backlog items into nested view models for the planning board. The public list method
 * starts at top-level items and recurses through each item's children. The single-item method maps
 * one item's properties and asks the configuration engine for color, deletability, the add-child
 * CSS class and the card's custom fields. Area and iteration links are built as anchor tags whose
 * visibility and text depend on the application context's selected tree type and on its current
 * area or iteration.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.PlanningBoard
{
    public class BacklogItemPresenter : IBacklogItemPresenter
    {
        /// <summary>
        /// Parent id passed for the top level of the tree.
        /// </summary>
        private const int NoParentId = 0;
        private readonly IConfigurationEngine configurationEngine;
        private readonly IApplicationContext applicationContext;

        public BacklogItemPresenter(IConfigurationEngine configurationEngine, IApplicationContext applicationContext)
        {
            this.configurationEngine = configurationEngine;
            this.applicationContext = applicationContext;
        }

        public List<BacklogItemViewModel> GetBacklogItemViewModels(BacklogItems backlogItems)
        {
            return GetBacklogItemViewModels(backlogItems, NoParentId);
        }

        public BacklogItemViewModel GetBacklogItemViewModel(IBacklogItem backlogItem)
        {
            // DoneCssClass is empty for items that are not done and "workItemDone" otherwise;
            // BacklogId takes the item's iteration id.
            return new BacklogItemViewModel
                       {
                           Id = backlogItem.Id,
                           Title = backlogItem.Title,
                           Color = configurationEngine.GetColorFor(backlogItem.BacklogItemType.Name),
                           BacklogId = backlogItem.IterationId,
                           AreaId = backlogItem.AreaId,
                           Rank = backlogItem.Rank,
                           CustomFields = GetCustomFields(backlogItem),
                           WorkItemType = backlogItem.BacklogItemType.Name,
                           AddChildLinkCssClass = GetAddChildLinkCssClass(backlogItem.BacklogItemType),
                           CanDelete = configurationEngine.CanBeDeleted(backlogItem),
                           BacklogLink = CreateIterationLink(backlogItem.IterationId),
                           AreaLink = CreateAreaLink(backlogItem.AreaId),
                           AssignedTo = backlogItem.AssignedTo,
                           State = backlogItem.State,
                           DoneCssClass = backlogItem.IsNotDone ? string.Empty : "workItemDone"
                       };
        }

        private MvcHtmlString CreateAreaLink(int areaId)
        {
            var link = new TagBuilder("a");
            link.AddCssClass("areaLink");
            link.AddCssClass("ellipsis");
            link.MergeAttribute("href", "#");

            // The area link stays in the markup but is hidden when the tree shows iterations.
            if (applicationContext.View.SelectedNodeType == Node.TreeType.Iteration) {
                link.Attributes.Add("style", "display:none;");
            }

            // An item in the context's current area gets an empty anchor with no text or title;
            // names are looked up only for other areas.
            if (areaId != applicationContext.Project.AreaId) {
                var project = applicationContext.Project.CurrentProject;
                var areaName = string.Empty;

                // An id equal to the project's own id is named after the project; any other area
                // name comes from the area repository, which is resolved from ClientContainer on
                // each call.
                if (areaId == project.Id) {
                    areaName = project.Name;
                } else
                {
                    var areaRepository = Code.ClientContainer.Instance.Resolve<Domain.Repositories.IAreaRepository>();
                    areaName = areaRepository.GetAreaName(project.Id, areaId);
                }

                link.SetInnerText(areaName);
                link.MergeAttribute("title", areaName);
            }

            // SetInnerText encodes the name, and MvcHtmlString marks the finished tag as HTML so
            // the view does not encode it again.
            return MvcHtmlString.Create(link.ToString());
        }

        private MvcHtmlString CreateIterationLink(int iterationId)
        {
            var link = new TagBuilder("a");
            link.AddCssClass("iterationLink");
            link.AddCssClass("ellipsis");
            link.MergeAttribute("href", "#");

            // Mirrors the area link: hidden when the tree shows areas, left empty for the current
            // iteration, and otherwise named from the project or from the backlog repository's
            // iteration.
            if (applicationContext.View.SelectedNodeType == Node.TreeType.Area) {
                link.Attributes.Add("style", "display:none;");
            }

            if (iterationId != applicationContext.Project.IterationId)
            {
                var project = applicationContext.Project.CurrentProject;
                string iterationDisplayName = string.Empty;

                if (iterationId == project.Id) {
                    iterationDisplayName = project.Name;
                } else {
                    var backlogRepository = Code.ClientContainer.Instance.Resolve<Domain.Repositories.IBacklogRepository>();
                    var iteration = backlogRepository.GetBacklog(project, iterationId);
                    iterationDisplayName = iteration.Name;
                }
                link.SetInnerText(iterationDisplayName);
                link.MergeAttribute("title", iterationDisplayName);
            }

            return MvcHtmlString.Create(link.ToString());
        }

        private string GetAddChildLinkCssClass(BacklogItemType type)
        {
            var configuratedItem = configurationEngine.GetVisibleWorkItemType(type);
            // Only types configured with NoLinksAllowed get a class; every other type gets an
            // empty string.
            if (configuratedItem.NoLinksAllowed)
            {
                return "noLinksAllowed";
            }

            return string.Empty;
        }

        private List<BacklogItemViewModel> GetBacklogItemViewModels(BacklogItems backlogItems, int parentId)
        {
            // Each level asks BacklogItems for the children of one parent id, so recursion depth
            // follows the tree depth. Example: A at the top with child B yields [A] with
            // A.ChildBacklogItems = [B]. B gets an empty list because HasChildren is false, with
            // no further lookup.
            var backlogItemsForParent = backlogItems.GetChildren(parentId);

            var backlogItemViewModels = new List<BacklogItemViewModel>();

            foreach (var backlogItem in backlogItemsForParent)
            {
                var backlogItemViewModel = GetBacklogItemViewModel(backlogItem);
                backlogItemViewModel.ChildBacklogItems = backlogItem.HasChildren ?
                    GetBacklogItemViewModels(backlogItems, backlogItem.Id) : new List<BacklogItemViewModel>();

                backlogItemViewModels.Add(backlogItemViewModel);
            }
            return backlogItemViewModels;
        }

        private List<CustomFieldViewModel> GetCustomFields(IBacklogItem backlogItem)
        {

            // One custom field is made per configured card section, in section order; the list
            // capacity is preset to that count.
            var sections = configurationEngine.GetPlanningBoardCardSections(backlogItem.BacklogItemType);

            var customFields = new List<CustomFieldViewModel>(sections.Count);
            foreach (var section in sections)
            {
                // Each section's ReferenceName is the key into the item's fields.
                var field = backlogItem.Fields[section.ReferenceName];
                // One editability check drives both UseSections and the "editable" CSS class, so
                // the two always agree.
                bool editable = configurationEngine.IsFieldEditable(field);

                var customField = new CustomFieldViewModel
                {
                    Label = section.FormatLabel(field.Name),
                    Value = field.FormatValue(),
                    Units = section.Unit,
                    HelpText = field.HelpText,
                    UseSections = editable,
                    EditableCssClass = editable ? "editable" : string.Empty,
                    ReferenceName = field.ReferenceName,
                    DecimalPrecision = configurationEngine.DecimalPrecision(field)
                };

                customFields.Add(customField);
            }

            return customFields;
        }
    }
}
