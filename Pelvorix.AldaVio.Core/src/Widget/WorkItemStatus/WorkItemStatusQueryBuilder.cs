using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.Tfs;

namespace Pelvorix.AldaVio.Core.Widget.WorkItemStatus
{
    /// <summary>
    /// The widget's base query narrowed to the chosen types, in rank order.
    /// </summary>
    public class WorkItemStatusQueryBuilder : IWorkItemStatusQueryBuilder
    {
        /// <summary>
        /// This must match the name the query service reads, so the assignee is fetched with the
        /// items.
        /// </summary>
        private const string AssignedToField = "System.AssignedTo";

        private readonly IWidgetQueryBuilder widgetQueryBuilder;

        public WorkItemStatusQueryBuilder(IWidgetQueryBuilder widgetQueryBuilder)
        {
            this.widgetQueryBuilder = widgetQueryBuilder;
        }

        public WorkItemQuery BuildQuery(WorkItemStatusConfiguration configuration, ProjectConfiguration projectConfig)
        {
            var query = widgetQueryBuilder.CreateBaseWorkItemQuery(projectConfig, configuration.Project, configuration.Iteration,
                    configuration.Team, configuration.Area, configuration.IgnoreTeamClassification)
                .IncludeField(AssignedToField)
                .OrderBy(projectConfig.RankingField);

            // Effort is requested only when the project names a field; the query service reads the
            // same project field.
            if (!string.IsNullOrEmpty(projectConfig.EffortField))
            {
                query.IncludeField(projectConfig.EffortField);
            }

            // A null type list adds no type, leaving the base query as it is.
            if (configuration.WorkItemTypes != null)
            {
                foreach (var type in configuration.WorkItemTypes)
                {
                    query.IncludeWorkItemType(type);
                }
            }

            return query;
        }
    }
}
