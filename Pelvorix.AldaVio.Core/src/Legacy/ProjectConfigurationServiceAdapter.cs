using System;
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.ProductManagement.Configuration;
using Pelvorix.AldaVio.Domain.Core.Tfs;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Domain.Services.Configuration.FeaturesItems;
using Pelvorix.AldaVio.Domain.Services.Licensing;
using TfsProject = Microsoft.TeamFoundation.WorkItemTracking.Client.Project;

namespace Pelvorix.AldaVio.Core.Legacy
{
    /// <summary>
    /// Builds the core's project configuration from the AldaVio configuration applied to the
    /// project (or the team) and the product management settings stored for the project.
    /// </summary>
    public class ProjectConfigurationServiceAdapter : IProjectConfigurationService
    {
        /// <summary>
        /// The field in which feature board cards keep the id of their column.
        /// </summary>
        public const string BoardColumnMappingField = "AldaVio.BoardColumn";

        private readonly IWorkItemStoreProvider storeProvider;
        private readonly IConfigurationService configurationService;
        private readonly ITfsStorage storage;

        public ProjectConfigurationServiceAdapter(IWorkItemStoreProvider storeProvider, IConfigurationService configurationService, ITfsStorage storage)
        {
            this.storeProvider = storeProvider;
            this.configurationService = configurationService;
            this.storage = storage;
        }

        public ProjectConfiguration GetProjectConfiguration(Guid projectGuid, string teamId = "")
        {
            return ToProjectConfiguration(GetTfsProject(projectGuid), teamId);
        }

        public ProjectConfiguration GetProjectConfiguration(string projectName, string teamId = "")
        {
            // The project is looked up by name here, so the ArgumentException of GetTfsProject
            // does not apply.
            return ToProjectConfiguration(storeProvider.GetWorkItemStore().Projects[projectName], teamId);
        }

        /// <summary>
        /// One display configuration per visible work item type, keyed by the type name.
        /// </summary>
        public Dictionary<string, WorkItemDisplayConfiguration> GetProjectCardConfigurations(Guid projectGuid, string teamId = "")
        {
            var configuration = configurationService.ConfigureProject(GetTfsProject(projectGuid), teamId).AldaVioConfiguration;

            var result = new Dictionary<string, WorkItemDisplayConfiguration>();
            foreach (var type in configuration.VisibleWorkItemTypes)
            {
                // Assigning by key keeps the last entry for a repeated type name where Add would
                // throw.
                result[type.Name] = new WorkItemDisplayConfiguration
                {
                    WorkItemType = type.Name,
                    Color = configuration.CardStyles.GetCardStyle(type.Name).Color
                };
            }
            return result;
        }

        private ProjectConfiguration ToProjectConfiguration(TfsProject tfsProject, string teamId)
        {
            var project = configurationService.ConfigureProject(tfsProject, teamId);
            var configuration = project.AldaVioConfiguration;
            var features = configuration.Features;
            // The product management settings are read by the project's guid as a string,
            // independent of the team.
            var settings = new ProductManagementSettings(storage, tfsProject.Guid.ToString());

            var doneColumn = configuration.TaskBoard.Columns.DoneColumn;
            // Type names match regardless of case. A type listed twice in the done column keeps
            // its last states.
            var doneStates = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            // Without a done column, DoneStates is an empty dictionary, not null.
            if (doneColumn != null)
            {
                foreach (var typeStates in doneColumn.ColumnStates)
                {
                    doneStates[typeStates.BacklogItemType] = typeStates.States.ToList();
                }
            }

            return new ProjectConfiguration
            {
                ProjectName = tfsProject.Name,
                ProjectGuid = tfsProject.Guid,
                RankingField = GetFieldName(features.RankField),
                HiddenState = features.CloakedState.Value,
                EffortField = GetFieldName(features.Statistics.StoryPointsField),
                BusinessValueField = GetFieldName(features.Statistics.BusinessValueField),
                RemainingWorkField = GetFieldName(features.Statistics.WorkRemainingField),
                FeatureWorkItemType = settings.FeatureWorkItemType,
                InitiativeWorkItemType = settings.InitiativeWorkItemType,
                FeatureChildWorkItems = settings.FeatureChildrenWorkItemTypes,
                FeatureStartDateField = settings.FeatureStartDateField,
                FeatureEndDateField = settings.FeatureEndDateField,
                BoardColumnMappingField = BoardColumnMappingField,
                DoneStates = doneStates
            };
        }

        /// <summary>
        /// Throws ArgumentException when no project has the guid.
        /// </summary>
        private TfsProject GetTfsProject(Guid projectGuid)
        {
            // Cast gives a typed sequence for FirstOrDefault; the projects are scanned until the
            // guid matches.
            var project = storeProvider.GetWorkItemStore().Projects.Cast<TfsProject>().FirstOrDefault(p => p.Guid == projectGuid);
            if (project == null)
                throw new ArgumentException("No project has the id " + projectGuid + ".", "projectGuid");
            return project;
        }

        /// <summary>
        /// An empty or invalid field gives an empty string.
        /// </summary>
        private static string GetFieldName(FeatureField field)
        {
            // Consumers see an unset field as an empty string, never as null.
            return field.IsConfigured ? field.ReferenceName : string.Empty;
        }
    }
}
