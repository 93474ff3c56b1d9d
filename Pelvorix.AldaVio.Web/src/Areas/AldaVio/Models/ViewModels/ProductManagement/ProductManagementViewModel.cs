/*
 * Gathers the data for the product management page and converts it to a ClientContext for
 * client-side code. ToClientContext places the feature type, the backlog item configuration, the
 * licensing context, the current view and the features into an anonymous model. It then adds
 * localized strings keyed by resource name and controller action URLs keyed by action name. The
 * licensing model is converted to its own client context during this call, so it must be set
 * first.
 */
using System.Collections.Generic;
using System.Web.Mvc;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Client;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;
using Domain = Pelvorix.AldaVio.Domain;
using Resources = Pelvorix.AldaVio.Domain.Properties.Resources;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductManagement
{
    public class ProductManagementViewModel : IClientViewModel
    {
        public string FeatureWorkItemType { get; set; }

        public IList<FeatureViewModel> Features { get; set; }

        /// <summary>
        /// Kept for server-side rendering only; ToClientContext leaves it out of the client model.
        /// </summary>
        public ToolbarViewModel ToolbarViewModel { get; set; }

        public BacklogItemConfigurationViewModel BacklogItemConfiguration { get; set; }

        public LicensingViewModel LicensingViewModel { get; set; }

        public Domain.Models.Context.ProductManagementView ProductManagementView { get; set; }

        /// <summary>
        /// Builds a new context on each call. The anonymous property names become the model's
        /// member names, so renaming a property here changes what the client receives. A null
        /// LicensingViewModel throws here.
        /// </summary>
        public ClientContext ToClientContext()
        {
            return new ClientContext
            {
                Model = new
                {
                    FeatureWorkItemType,
                    BacklogItemConfiguration,
                    LicensingViewModel = LicensingViewModel.ToClientContext(),
                    ProductManagementView,
                    Features
                },
                Resources = GetResources(),
                Actions = GetActions()
            };
        }

        /// <summary>
        /// Each key equals the resource property name, so client code can look up a message under
        /// the same name the server uses. The localized values are read at the moment of the call.
        /// </summary>
        private static Dictionary<string, string> GetResources()
        {
            return new Dictionary<string, string>
                   {
                       {"RequiredField", Resources.RequiredField},
                       {"ConfirmDeleteFeature", Resources.ConfirmDeleteFeature},
                       {"AddANew", Resources.AddANew},
                       {"PleaseEnterTitleForWorkItem", Resources.PleaseEnterTitleForWorkItem},
                       {"ConfirmDeleteWorkItem", Resources.ConfirmDeleteWorkItem},
                       {"ConfirmUnlinkWorkItem", Resources.ConfirmUnlinkWorkItem},
                       {"DateIsInvalid", Resources.DateIsInvalid},
                       {"Calendar", Resources.Calendar},
                       {"SetDatesOnFeatureToUseRoadmapView", Resources.SetDatesOnFeatureToUseRoadmapView}
                   };
        }

        /// <summary>
        /// Protected and virtual so a subclass can supply different URLs. Each entry maps a
        /// client-side action name to the URL that UrlHelper.Action produces for that action and
        /// controller. Most entries target ProductManagement; GetMessage goes to About and
        /// SaveEditableValue goes to ProductManagementInPlaceEditor.
        /// </summary>
        protected virtual Dictionary<string, string> GetActions()
        {
            // URLs are resolved through the helper from UrlHelperFactory, so they follow the route
            // table in effect at call time.
            var urlHelper = UrlHelperFactory.GetUrlHelper();

            return new Dictionary<string, string>
                       {
                           {"CreateFeature", urlHelper.Action("CreateFeature", "ProductManagement")},
                           {"CreateFeatureChild", urlHelper.Action("CreateFeatureChild", "ProductManagement")},
                           {"SelectIteration", urlHelper.Action("SelectIteration", "ProductManagement")},
                           {"SelectArea", urlHelper.Action("SelectArea", "ProductManagement")},
                           {"RefreshFeatures", urlHelper.Action("RefreshFeatures", "ProductManagement")},
                           {"DeleteFeature", urlHelper.Action("DeleteFeature", "ProductManagement")},
                           {"ExpandFeature", urlHelper.Action("ExpandFeature", "ProductManagement")},
                           {"CalculateStatistics", urlHelper.Action("CalculateStatistics", "ProductManagement")},
                           {"DeleteBacklogItem", urlHelper.Action("DeleteBacklogItem", "ProductManagement")},
                           {"RankFeature", urlHelper.Action("RankFeature", "ProductManagement")},
                           {"GetMessage", urlHelper.Action("GetMessage", "About")},
                           {"SaveEditableValue", urlHelper.Action("SaveEditableValue", "ProductManagementInPlaceEditor")},
                           {"UnlinkBacklogItem", urlHelper.Action("UnlinkBacklogItem", "ProductManagement")},
                           {"MoveBacklogItemToBacklog", urlHelper.Action("MoveBacklogItemToBacklog", "ProductManagement")},
                           {"MoveBacklogItemsToBacklog", urlHelper.Action("MoveBacklogItemsToBacklog", "ProductManagement")},
                           {"MoveBacklogItemsToArea", urlHelper.Action("MoveBacklogItemsToArea", "ProductManagement")},
                           {"ChangeState", urlHelper.Action("ChangeState", "ProductManagement")},
                           {"ChangeFeatureState", urlHelper.Action("ChangeFeatureState", "ProductManagement")},
                           {"SaveFeatureDates", urlHelper.Action("SaveFeatureDates", "ProductManagement")},
                           {"GetFeatures", urlHelper.Action("GetFeatures", "ProductManagement")},
                           {"SelectAllWorkItemStates", urlHelper.Action("SelectAllWorkItemStates", "ProductManagement")},
                           {"ToggleWorkItemStateFilter", urlHelper.Action("ToggleWorkItemStateFilter", "ProductManagement")},
                           {"ToggleCompletedItemsFilter", urlHelper.Action("ToggleCompletedItemsFilter", "ProductManagement")},
                           {"SelectScale", urlHelper.Action("SelectScale", "ProductManagement")}
                       };
        }
    }
}
