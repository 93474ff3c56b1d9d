/*
 * Top-level view model for the project administration page. It holds the base API and view URLs
 * and the two editor sub-models. ToClientContext packages one action URL and a set of localized
 * strings, keyed by the names the client uses. The constructor creates only the feature board
 * configuration, so ProductBacklogTemplateConfiguration is null until assigned.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Admin.FeatureBoard;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Admin.ProductBacklog;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Client;
using Resources = Pelvorix.AldaVio.Domain.Properties.Resources;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Admin
{
    public class ProjectAdminViewModel : IClientViewModel
    {
        public string BaseApiUrl { get; set; }
        /// <summary>
        /// The internal setter means only code in this assembly can assign the view URL.
        /// </summary>
        public string BaseViewUrl { get; internal set; }
        public ProductBacklogTemplateEditorViewModel ProductBacklogTemplateConfiguration { get; set; }
        public FeatureBoardConfigurationEditorViewModel FeatureBoardConfiguration { get; set; }

        public ProjectAdminViewModel()
        {
          FeatureBoardConfiguration = new FeatureBoardConfigurationEditorViewModel();
        }

        public ClientContext ToClientContext()
        {
            return new ClientContext
            {
                Actions = GetActions(),
                Resources = GetResources()
            };
        }

        /// <summary>
        /// Builds a new dictionary on each call. The keys are what the client looks up, and the
        /// values come from the domain Resources through the alias.
        /// </summary>
        private Dictionary<string, string> GetResources()
        {
            return new Dictionary<string, string>
            {
                { "InitiativeWorkItemType", Resources.InitiativeWorkItemType },
                { "FeatureWorkItemType", Resources.FeatureWorkItemType },
                { "UnsavedChangesTitle", Resources.ConfigurationUnsavedChangesTitle},
                { "UnsavedChangesAnswerYes", Resources.ConfigurationUnsavedChangesAnswerYes },
                { "UnsavedChangesAnswerNo", Resources.ConfigurationUnsavedChangesAnswerNo},
                { "AlreadySelectedTop", Resources.AlreadySelectedTop },
                { "AlreadySelectedSecond", Resources.AlreadySelectedSecond },
                { "Ok", Resources.Ok },
                { "Cancel", Resources.Cancel },
                { "createBoardColumnMappingFieldConfirmationTitle", Resources.FeatureBoardCreateBoardColumnMappingFieldConfirmationTitle },
                { "TopLevelItem", Resources.AldaVioProjectLevelAdministrationTopLevelItem},
                { "SecondLevelItem", Resources.AldaVioProjectLevelAdministrationSecondLevelItem},
                { "InputInformationsInvalid", Resources.BoardConfigurationInputInformationInvalid},
                { "ActionProductManagementSpecificBoard", Resources.AdminMenuActionProductManagementSpecificBoard}
            };
        }

        /// <summary>
        /// Gets a URL helper from UrlHelperFactory on each call and maps the
        /// "SaveProjectConfiguration" key to the URL of that action on the AdminAldaVioProject
        /// controller.
        /// </summary>
        private Dictionary<string, string> GetActions()
        {
            var urlHelper = UrlHelperFactory.GetUrlHelper();

            return new Dictionary<string, string>
            {
                { "SaveProjectConfiguration", urlHelper.Action("SaveProjectConfiguration", "AdminAldaVioProject") }
            };
        }

        public bool IsTfs2017u1AndLater()
        {
            return true;
        }
      }
}
