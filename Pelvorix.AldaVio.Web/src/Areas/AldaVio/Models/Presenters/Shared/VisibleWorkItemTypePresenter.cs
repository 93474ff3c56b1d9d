/*
 * Maps each visible work item type from the configuration engine to a view model for the page. The
 * view model carries its allowed links, assignment field, filter state, quick-add selection and
 * colour. The filter state comes from the context's excluded-type list, and the selection comes
 * from the view's quick-add parent type.
 */
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;
using System.Collections.Generic;
using System.Linq;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Shared
{
    public class VisibleWorkItemTypePresenter : IVisibleWorkItemTypePresenter
    {
        private readonly IApplicationContext applicationContext;
        private readonly IConfigurationEngine configurationEngine;
        private readonly IAllowedLinksFactory allowedLinksFactory;

        public VisibleWorkItemTypePresenter(IConfigurationEngine configurationEngine, IApplicationContext applicationContext, IAllowedLinksFactory allowedLinksFactory)
        {
            this.configurationEngine = configurationEngine;
            this.applicationContext = applicationContext;
            this.allowedLinksFactory = allowedLinksFactory;
        }

        /// <summary>
        /// Select is lazy, so the mapping runs again on each enumeration. Each run reads the
        /// filters, the view and the colours again for every type.
        /// </summary>
        public IEnumerable<VisibleWorkItemTypeViewModel> GetVisibleWorkItemTypeViewModels()
        {
            var visibleWorkItemTypes = configurationEngine.GetVisibleWorkItemTypes();
            return visibleWorkItemTypes.Select(MapVisibleWorkItemType);
        }

        private VisibleWorkItemTypeViewModel MapVisibleWorkItemType(Domain.Services.Configuration.Types.VisibleWorkItemType workItemType)
        {
            return new VisibleWorkItemTypeViewModel()
            {
                Name = workItemType.Name,
                AllowedLinks = allowedLinksFactory.CreateAllowedLinkList(workItemType),
                AssignmentField = workItemType.AssignmentField,
                FilterCssClass = IsWorkItemTypeExcluded(workItemType.Name)  ? "unchecked" : "checked",
                SelectedAttribute = applicationContext.View.QuickAddParentWorkItemType ==  workItemType.Name ? "selected=\"selected\"" : string.Empty,
                Color = configurationEngine.GetColorFor(workItemType.Name)
            }; 
        }

        /// <summary>
        /// The excluded list is fetched anew for each type that is checked, rather than being
        /// cached.
        /// </summary>
        private bool IsWorkItemTypeExcluded(string workItemType)
        {
            return applicationContext.Filters.GetExcludedWorkItemTypes().Contains(workItemType);
        }
    }
}
