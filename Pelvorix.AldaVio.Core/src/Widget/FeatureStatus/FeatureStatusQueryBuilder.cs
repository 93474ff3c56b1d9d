using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.Tfs;

namespace Pelvorix.AldaVio.Core.Widget.FeatureStatus
{
    /// <summary>
    /// The widget's base query narrowed to the feature type, and the initiative type when one is
    /// configured, in rank order.
    /// </summary>
    public class FeatureStatusQueryBuilder : IFeatureStatusQueryBuilder
    {
        private readonly IWidgetQueryBuilder widgetQueryBuilder;

        public FeatureStatusQueryBuilder(IWidgetQueryBuilder widgetQueryBuilder)
        {
            this.widgetQueryBuilder = widgetQueryBuilder;
        }

        public WorkItemQuery BuildQuery(FeatureStatusConfiguration configuration, ProjectConfiguration projectConfig)
        {
            // The feature type is always included and the initiative type is added below, so the
            // query returns both kinds in one ranked list.
            var query = widgetQueryBuilder.CreateBaseWorkItemQuery(projectConfig, configuration.Project, configuration.Iteration,
                    configuration.Team, configuration.Area, configuration.IgnoreTeamClassification)
                .IncludeWorkItemType(projectConfig.FeatureWorkItemType)
                .OrderBy(projectConfig.RankingField);

            // Initiatives are requested only when the project names a type for them.
            if (!string.IsNullOrEmpty(projectConfig.InitiativeWorkItemType))
            {
                query.IncludeWorkItemType(projectConfig.InitiativeWorkItemType);
            }

            // These are the same fields FeatureStatusQueryService reads back, so the widget's own
            // value and effort sources apply here too. Fields that are not set are skipped.
            foreach (var field in new[] { FeatureStatusQueryService.GetBusinessValueField(configuration, projectConfig),
                FeatureStatusQueryService.GetEffortField(configuration, projectConfig), projectConfig.FeatureEndDateField })
            {
                if (!string.IsNullOrEmpty(field))
                {
                    query.IncludeField(field);
                }
            }

            return query;
        }
    }
}
