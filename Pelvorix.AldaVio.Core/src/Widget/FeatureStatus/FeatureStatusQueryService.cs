using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.Tfs;

namespace Pelvorix.AldaVio.Core.Widget.FeatureStatus
{
    public class FeatureStatusQueryService : IFeatureStatusQueryService
    {
        private readonly IFeatureStatusQueryBuilder queryBuilder;
        private readonly IWorkItemQueryService workItemQueryService;

        public FeatureStatusQueryService(IFeatureStatusQueryBuilder queryBuilder, IWorkItemQueryService workItemQueryService)
        {
            this.queryBuilder = queryBuilder;
            this.workItemQueryService = workItemQueryService;
        }

        /// <summary>
        /// The items in the chosen states, in rank order, at most MaxItemCount of them; none when the
        /// project has no feature type configured.
        /// </summary>
        public IEnumerable<FeatureStatusItem> GetFeatureStatusItems(FeatureStatusConfiguration data, ProjectConfiguration projectConfig)
        {
            // No query runs when the project has no feature type; the result is an empty list.
            if (!projectConfig.IsFeatureWorkItemTypeConfigured())
            {
                return new List<FeatureStatusItem>();
            }

            var businessValueField = GetBusinessValueField(data, projectConfig);
            var effortField = GetEffortField(data, projectConfig);

            // The state filter runs on the returned items, before the item limit. A null or empty
            // state list keeps every state, so the limit counts only items that pass the filter.
            var items = workItemQueryService.GetWorkItems(queryBuilder.BuildQuery(data, projectConfig))
                .Where(workItem => data.States == null || !data.States.Any() || data.States.Contains(workItem.State))
                .Select(workItem => new FeatureStatusItem
                {
                    Id = workItem.Id,
                    Title = workItem.Title,
                    Type = workItem.Type,
                    State = workItem.State,
                    IsDone = projectConfig.IsDone(workItem.Type, workItem.State),
                    TargetDate = HasField(workItem, projectConfig.FeatureEndDateField) ? workItem.GetDate(projectConfig.FeatureEndDateField, null) : null,
                    BusinessValue = HasField(workItem, businessValueField) ? workItem.GetDouble(businessValueField, null) : null,
                    Effort = HasField(workItem, effortField) ? workItem.GetDouble(effortField, null) : null
                });

            int maxItemCount;
            // A missing, non-numeric, zero or negative MaxItemCount leaves the list uncut. For
            // example, "5" keeps the first five items in rank order.
            if (int.TryParse(data.MaxItemCount, out maxItemCount) && maxItemCount > 0)
            {
                items = items.Take(maxItemCount);
            }

            // The list is built once here, so callers get a fixed list instead of re-running the
            // filter and projection.
            return items.ToList();
        }

        /// <summary>
        /// The widget's source field wins over the project's when it is set. The query builder
        /// calls this too, so the requested field and the read field always match.
        /// </summary>
        internal static string GetBusinessValueField(FeatureStatusConfiguration data, ProjectConfiguration projectConfig)
        {
            return string.IsNullOrEmpty(data.BusinessValueSource) ? projectConfig.BusinessValueField : data.BusinessValueSource;
        }

        internal static string GetEffortField(FeatureStatusConfiguration data, ProjectConfiguration projectConfig)
        {
            return string.IsNullOrEmpty(data.EffortSource) ? projectConfig.EffortField : data.EffortSource;
        }

        /// <summary>
        /// An unset field name counts as absent, so the item is never asked about an empty name.
        /// </summary>
        private static bool HasField(IWorkItem workItem, string field)
        {
            return !string.IsNullOrEmpty(field) && workItem.HasField(field);
        }
    }
}
