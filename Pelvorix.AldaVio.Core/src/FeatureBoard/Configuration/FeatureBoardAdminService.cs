using Pelvorix.AldaVio.Core.ConfigurableBoards;
using Pelvorix.AldaVio.Core.ConfigurableBoards.Configuration;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.Tfs;
using Pelvorix.AldaVio.Domain.Repositories;

namespace Pelvorix.AldaVio.Core.FeatureBoard.Configuration
{
    /// <summary>
    /// Checks the setup of the feature board step by step: product management, then the field
    /// that holds a card's column on the feature type, then the board configuration itself.
    /// </summary>
    public class FeatureBoardAdminService : IBoardAdminService
    {
        /// <summary>
        /// Field type of the column mapping field, which holds a column id as text.
        /// </summary>
        private const string BoardColumnMappingFieldType = "String";

        private readonly IWorkItemDefinitionService _workItemDefinitionService;
        private readonly IProjectRepository _projectRepository;

        public FeatureBoardAdminService(IWorkItemDefinitionService workItemDefinitionService, IProjectRepository projectRepository)
        {
            _workItemDefinitionService = workItemDefinitionService;
            _projectRepository = projectRepository;
        }

        public BoardAdminConfigurationStatus IsConfigured(ProjectConfiguration projectConfiguration, IConfigurableBoard board)
        {
            if (!projectConfiguration.IsFeatureWorkItemTypeConfigured())
                return BoardAdminConfigurationStatus.ProductManagementNotConfigured;

            var featureType = _workItemDefinitionService.GetTypeDefinition(projectConfiguration.ProjectName, projectConfiguration.FeatureWorkItemType);
            if (string.IsNullOrWhiteSpace(projectConfiguration.BoardColumnMappingField) || !featureType.Fields.Contains(projectConfiguration.BoardColumnMappingField))
                return BoardAdminConfigurationStatus.BoardColumnMappingFieldNotConfigured;

            if (!board.Validate().IsValid)
                return BoardAdminConfigurationStatus.BoardNotConfigured;

            return BoardAdminConfigurationStatus.IsConfigured;
        }

        /// <summary>
        /// Adds the field to the feature type's definition on the server, then drops the cached
        /// definitions so the new field is seen.
        /// </summary>
        public void CreateBoardColumnMappingField(ProjectConfiguration projectConfiguration)
        {
            _projectRepository.GetProject(projectConfiguration.ProjectName).AddFieldToWorkItemType(
                projectConfiguration.FeatureWorkItemType,
                projectConfiguration.BoardColumnMappingField,
                projectConfiguration.BoardColumnMappingField,
                BoardColumnMappingFieldType);
            _workItemDefinitionService.ClearCache();
        }
    }
}
