using System;
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.Tfs;
using Pelvorix.AldaVio.Core.Tfs.TeamSettings.Result;

namespace Pelvorix.AldaVio.Core.Widget.TeamMembers
{
    /// <summary>
    /// A member's capacity is the hours per day of their activities times the iteration's working
    /// days, less the team's and the member's days off. The project's root iteration, which the
    /// editors pick by default, has no guid and no dates: no capacity is read for it.
    /// </summary>
    public class TeamMembersWidgetService : ITeamMembersWidgetService
    {
        private readonly ITeamCapacityInformationProviderFactory capacityInformationProviderFactory;
        private readonly ITeamMemberAssignmentQueryService assignmentQueryService;
        private readonly IProjectConfigurationService projectConfigurationService;
        private readonly IProjectDao projectDao;

        public TeamMembersWidgetService(ITeamCapacityInformationProviderFactory capacityInformationProviderFactory,
            ITeamMemberAssignmentQueryService assignmentQueryService, IProjectConfigurationService projectConfigurationService,
            IProjectDao projectDao)
        {
            this.capacityInformationProviderFactory = capacityInformationProviderFactory;
            this.assignmentQueryService = assignmentQueryService;
            this.projectConfigurationService = projectConfigurationService;
            this.projectDao = projectDao;
        }

        public TeamMembersWidgetViewModel GetData(TeamMembersConfiguration widgetConfiguration)
        {
            // ProjectGuid and Team must be guid strings, or the Guid constructor throws
            // FormatException.
            var projectGuid = new Guid(widgetConfiguration.ProjectGuid);
            var iteration = projectDao.GetIteration(projectGuid, Convert.ToInt32(widgetConfiguration.IterationId));
            // The root iteration has no guid, so Guid.Empty is passed for it.
            var provider = capacityInformationProviderFactory.Create(widgetConfiguration.Project, projectGuid,
                new Guid(widgetConfiguration.Team), iteration.Guid == null ? Guid.Empty : new Guid(iteration.Guid));

            var projectConfiguration = projectConfigurationService.GetProjectConfiguration(widgetConfiguration.Project);
            var assignments = assignmentQueryService.GetTeamMemberAssignment(widgetConfiguration, projectConfiguration);

            // With capacity info off, every member gets zero capacity, so
            // HideMembersWithoutCapacity then hides every member.
            var members = widgetConfiguration.ActivateCapacityInfo
                ? GetMembersWithCapacity(provider, iteration, assignments)
                : provider.GetTeamMembers().Select(member => ToTeamMemberItem(member, 0, assignments)).ToList();

            if (widgetConfiguration.HideMembersWithoutCapacity)
            {
                members = members.Where(member => member.Capacity > 0).ToList();
            }

            // Hours assigned to no one are under the empty key; the value stays zero when there
            // are none.
            decimal unassignedHours;
            assignments.TryGetValue(string.Empty, out unassignedHours);

            return new TeamMembersWidgetViewModel
            {
                Members = members,
                UnassignedHours = unassignedHours,
                ShowRole = widgetConfiguration.ShowRole,
                ShowAllocationHours = widgetConfiguration.ShowAllocationHours,
                ShowAllocationPercentage = widgetConfiguration.ShowAllocationPercentage,
                ShowUnassignedHours = widgetConfiguration.ShowUnassignedHours
            };
        }

        private static List<TeamMemberItem> GetMembersWithCapacity(ITeamCapacityInformationProvider provider, Iteration iteration,
            IDictionary<string, decimal> assignments)
        {
            // A null working-day list keeps every day of the week. Names are compared with
            // DayOfWeek.ToString(), for example "Monday".
            var workingDays = provider.GetTeamInformation().WorkingDays;
            var teamDaysOff = provider.GetTeamDaysOff();
            // Team days off are removed once for everyone here; each member's own days off are
            // removed below.
            var days = GetDays(iteration)
                .Where(day => workingDays == null || workingDays.Contains(day.DayOfWeek.ToString()))
                .Where(day => !IsDayOff(day, teamDaysOff))
                .ToList();

            return provider.GetTeamMemberCapacities()
                .Select(member =>
                {
                    // For example, 10 team working days, a member with 2 of them off, and
                    // activities of 4 and 2 hours per day give 6 × 8 = 48 hours.
                    var memberDays = days.Count(day => !IsDayOff(day, member.DaysOff));
                    // Null activities count as zero hours per day.
                    var hoursPerDay = (member.Activities ?? new List<TeamMemberActivity>()).Sum(activity => activity.CapacityPerDay);
                    return ToTeamMemberItem(member, hoursPerDay * memberDays, assignments);
                })
                .ToList();
        }

        private static TeamMemberItem ToTeamMemberItem(TeamMemberCapacityResult member, decimal capacity, IDictionary<string, decimal> assignments)
        {
            decimal assignedHours;
            // A member with nothing assigned gets zero assigned hours.
            assignments.TryGetValue(member.TeamMember.DisplayName ?? string.Empty, out assignedHours);

            return new TeamMemberItem
            {
                Id = member.TeamMember.Id,
                Name = member.TeamMember.DisplayName,
                Role = string.Join(", ", (member.Activities ?? new List<TeamMemberActivity>())
                    .Select(activity => activity.Name).Where(name => !string.IsNullOrEmpty(name)).Distinct()),
                Capacity = capacity,
                AssignedHours = assignedHours,
                AllocationPercentage = capacity > 0 ? assignedHours / capacity * 100 : 0
            };
        }

        /// <summary>
        /// Every date of the iteration, first and last included; none when it has no dates.
        /// </summary>
        private static IEnumerable<DateTime> GetDays(Iteration iteration)
        {
            if (!iteration.StartDate.HasValue || !iteration.EndDate.HasValue)
            {
                yield break;
            }

            // Only the dates are compared, so times of day on the start or end never drop the last
            // day. An end before the start yields no days.
            for (var day = iteration.StartDate.Value.Date; day <= iteration.EndDate.Value.Date; day = day.AddDays(1))
            {
                yield return day;
            }
        }

        private static bool IsDayOff(DateTime day, IEnumerable<DateRange> daysOff)
        {
            // Both ends of a range are inclusive by date. A null list means no days off.
            return daysOff != null && daysOff.Any(range => range.Start.Date <= day && day <= range.End.Date);
        }
    }
}
