using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.Tfs;

namespace Pelvorix.AldaVio.Core.Widget.TeamMembers
{
    /// <summary>
    /// Sums the remaining work of the widget's items per assignee; the work assigned to no one is
    /// under the empty name.
    /// </summary>
    public class TeamMemberAssignmentQueryService : ITeamMemberAssignmentQueryService
    {
        /// <summary>
        /// Requested in the query below and used as the grouping key, so both uses must name the
        /// same field.
        /// </summary>
        private const string AssignedToField = "System.AssignedTo";

        private readonly IWidgetQueryBuilder widgetQueryBuilder;
        private readonly IWorkItemQueryService workItemQueryService;

        public TeamMemberAssignmentQueryService(IWidgetQueryBuilder widgetQueryBuilder, IWorkItemQueryService workItemQueryService)
        {
            this.widgetQueryBuilder = widgetQueryBuilder;
            this.workItemQueryService = workItemQueryService;
        }

        public IDictionary<string, decimal> GetTeamMemberAssignment(TeamMembersConfiguration data, ProjectConfiguration projectConfig)
        {
            var remainingWorkField = projectConfig.RemainingWorkField;
            var query = widgetQueryBuilder.CreateBaseWorkItemQuery(projectConfig, data.Project, data.Iteration, data.Team, data.Area, data.IgnoreTeamClassification)
                .IncludeField(AssignedToField)
                .IncludeField(remainingWorkField);

            // Items without the remaining-work field are dropped, but a null value counts as zero.
            // For example, items of 3 and 4.5 hours for one assignee give 7.5.
            return workItemQueryService.GetWorkItems(query)
                .Where(workItem => workItem.HasField(remainingWorkField))
                .GroupBy(workItem => workItem.GetString(AssignedToField, string.Empty))
                .ToDictionary(group => group.Key, group => group.Sum(workItem => (decimal)(workItem.GetDouble(remainingWorkField, 0) ?? 0)));
        }
    }
}
