using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.Tfs;

namespace Pelvorix.AldaVio.Core.Widget.WorkItemStatus
{
    public class WorkItemStatusQueryService : IWorkItemStatusQueryService
    {
        /// <summary>
        /// This must match the builder's constant, or the assignee would be read from a field the
        /// query did not request.
        /// </summary>
        private const string AssignedToField = "System.AssignedTo";

        private readonly IWorkItemStatusQueryBuilder queryBuilder;
        private readonly IWorkItemQueryService workItemQueryService;

        public WorkItemStatusQueryService(IWorkItemStatusQueryBuilder queryBuilder, IWorkItemQueryService workItemQueryService)
        {
            this.queryBuilder = queryBuilder;
            this.workItemQueryService = workItemQueryService;
        }

        public IEnumerable<WorkItemStatusItem> GetWorkItemStatusItems(WorkItemStatusConfiguration data, ProjectConfiguration projectConfig)
        {
            var effortField = projectConfig.EffortField;
            // Unlike the feature widget, this has no state filter or item limit, and effort always
            // comes from the project's field, never from a widget source.
            return workItemQueryService.GetWorkItems(queryBuilder.BuildQuery(data, projectConfig))
                .Select(workItem => new WorkItemStatusItem
                {
                    Id = workItem.Id,
                    Title = workItem.Title,
                    Type = workItem.Type,
                    State = workItem.State,
                    IsDone = projectConfig.IsDone(workItem.Type, workItem.State),
                    AssignedTo = workItem.GetString(AssignedToField, string.Empty),
                    Effort = !string.IsNullOrEmpty(effortField) && workItem.HasField(effortField) ? workItem.GetDouble(effortField, null) : null
                })
                .ToList();
        }
    }
}
