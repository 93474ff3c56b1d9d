using System;
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Core.Common;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.Daily.Models;
using Pelvorix.AldaVio.Core.Tfs;
using Pelvorix.AldaVio.Domain.Mappers;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Domain.Services.Configuration.Types;

namespace Pelvorix.AldaVio.Core.Daily
{
    /// <summary>
    /// Reads the stand-up's work items. Requirements are the visible types that allow children on
    /// the sprint backlog and tasks the visible types that allow none, as the project's AldaVio
    /// configuration sets them; impediments are the template's Impediment items that are not done.
    /// </summary>
    public class DailyQueryService : IDailyQueryService
    {
        private const string ImpedimentWorkItemType = "Impediment";
        private const string AssignedToField = "System.AssignedTo";
        private const string TagsField = "System.Tags";

        private readonly IWorkItemQueryService queryService;
        private readonly IWorkItemLinkQueryService linkQueryService;
        private readonly IProjectDao projectDao;
        private readonly IConfigurationEngine configurationEngine;

        public DailyQueryService(IWorkItemQueryService queryService, IWorkItemLinkQueryService linkQueryService,
            IProjectDao projectDao, IConfigurationEngine configurationEngine)
        {
            this.queryService = queryService;
            this.linkQueryService = linkQueryService;
            this.projectDao = projectDao;
            this.configurationEngine = configurationEngine;
        }

        /// <summary>
        /// The requirements in rank order, each with its tasks.
        /// </summary>
        public IEnumerable<DailyWorkItem> GetAllWorkItems(string projectName, int? iterationId, int? areaId, ProjectConfiguration projectConfiguration, Guid? teamId)
        {
            var query = GeneralQueryBuilder.BuildAllWorkItemQuery(projectConfiguration, GetTeamRestrictions(projectName, teamId), GetRequirementTypes());
            var requirements = GetDailyWorkItems(FilterByIterationAndArea(query, projectName, iterationId, areaId), projectConfiguration);
            AddChildren(projectName, requirements, projectConfiguration, teamId);
            return requirements;
        }

        public IEnumerable<DailyWorkItem> GetBlockedTasks(string projectName, int? iterationId, int? areaId, ProjectConfiguration projectConfiguration, Guid? teamId)
        {
            var query = GeneralQueryBuilder.BuildAllWorkItemQuery(projectConfiguration, GetTeamRestrictions(projectName, teamId), GetTaskTypes());
            return GetDailyWorkItems(FilterByIterationAndArea(query, projectName, iterationId, areaId), projectConfiguration)
                .Where(task => task.IsBlocked)
                .ToList();
        }

        public IEnumerable<int> GetChildrenIds(int parentId, string projectName, ProjectConfiguration projectConfiguration)
        {
            var taskTypes = GetTaskTypes();
            var query = GeneralQueryBuilder.BuildChildWorkItemQuery(parentId, projectConfiguration, null, taskTypes);
            foreach (var type in taskTypes)
            {
                query.IncludeTargetType(type);
            }

            return linkQueryService.GetLinks(query)
                .Where(link => link.SourceId == parentId)
                .Select(link => link.TargetId)
                .Distinct()
                .ToList();
        }

        public IEnumerable<DailyWorkItem> GetImpediments(string projectName, int? iterationId, int? areaId, ProjectConfiguration projectConfiguration, Guid? teamId)
        {
            var query = GeneralQueryBuilder.BuildAllWorkItemQuery(projectConfiguration, GetTeamRestrictions(projectName, teamId), new[] { ImpedimentWorkItemType });
            return GetDailyWorkItems(FilterByIterationAndArea(query, projectName, iterationId, areaId), projectConfiguration)
                .Where(impediment => !projectConfiguration.IsDone(impediment.Type, impediment.State))
                .ToList();
        }

        /// <summary>
        /// The requirement with its tasks, or nothing when the requirement is outside the
        /// iteration, area or team.
        /// </summary>
        public IEnumerable<DailyWorkItem> GetWorkItem(string project, int requirementId, int? iterationId, int? areaId, ProjectConfiguration projectConfiguration, Guid teamId)
        {
            var query = GeneralQueryBuilder.BuildAllWorkItemQuery(projectConfiguration, GetTeamRestrictions(project, teamId), new[] { requirementId }, Enumerable.Empty<string>());
            var requirements = GetDailyWorkItems(FilterByIterationAndArea(query, project, iterationId, areaId), projectConfiguration);
            AddChildren(project, requirements, projectConfiguration, teamId);
            return requirements;
        }

        public IEnumerable<DailyWorkItem> GetLinkedItems(string projectName, IEnumerable<int> linkedItemIds, ProjectConfiguration projectConfiguration, Guid? teamId)
        {
            var ids = linkedItemIds.ToList();
            if (!ids.Any())
            {
                return new List<DailyWorkItem>();
            }

            var query = GeneralQueryBuilder.BuildAllWorkItemQuery(projectConfiguration, GetTeamRestrictions(projectName, teamId), ids, Enumerable.Empty<string>())
                .OrderBy(projectConfiguration.RankingField);
            return GetDailyWorkItems(query, projectConfiguration);
        }

        /// <summary>
        /// Sets each requirement's children to its tasks, in rank order.
        /// </summary>
        private void AddChildren(string projectName, List<DailyWorkItem> requirements, ProjectConfiguration projectConfiguration, Guid? teamId)
        {
            if (!requirements.Any())
            {
                return;
            }

            var query = new ChildWorkItemQuery()
                .ForSource(requirements.Select(r => r.Id).ToArray())
                .InProject(projectConfiguration.ProjectName)
                .ExcludeTargetState(projectConfiguration.HiddenState);
            foreach (var type in GetTaskTypes())
            {
                query.IncludeTargetType(type);
            }

            var links = linkQueryService.GetLinks(query).Where(link => link.SourceId != 0).ToList();
            var children = GetLinkedItems(projectName, links.Select(link => link.TargetId).Distinct(), projectConfiguration, teamId).ToList();

            foreach (var requirement in requirements)
            {
                var childIds = links.Where(link => link.SourceId == requirement.Id).Select(link => link.TargetId).ToList();
                requirement.Children = children.Where(child => childIds.Contains(child.Id)).ToList();
            }
        }

        private TeamRestriction GetTeamRestrictions(string projectName, Guid? teamId)
        {
            return projectDao.GetTeamRestrictions(projectName, teamId, false);
        }

        private WorkItemQuery FilterByIterationAndArea(WorkItemQuery query, string projectName, int? iterationId, int? areaId)
        {
            if (!iterationId.HasValue && !areaId.HasValue)
            {
                return query;
            }

            var projectGuid = new Guid(projectDao.GetProject(projectName).Guid);
            if (iterationId.HasValue)
            {
                query.UnderIterationPath(projectDao.GetIteration(projectGuid, iterationId.Value).Path);
            }

            if (areaId.HasValue)
            {
                query.UnderAreaPath(projectDao.GetArea(projectGuid, areaId.Value).Path);
            }

            return query;
        }

        private List<DailyWorkItem> GetDailyWorkItems(WorkItemQuery query, ProjectConfiguration projectConfiguration)
        {
            foreach (var field in GetFields(projectConfiguration))
            {
                query.IncludeField(field);
            }

            var visibleTypes = configurationEngine.GetVisibleWorkItemTypes();
            return queryService.GetWorkItems(query)
                .Select(workItem => ToDailyWorkItem(workItem, projectConfiguration, visibleTypes.GetWorkItemType(workItem.Type)))
                .ToList();
        }

        private List<string> GetRequirementTypes()
        {
            return configurationEngine.GetTypesAllowingChildrenOnSprintBacklog();
        }

        private List<string> GetTaskTypes()
        {
            return configurationEngine.GetVisibleWorkItemTypes()
                .Where(type => type.NoLinksAllowed)
                .Select(type => type.Name)
                .ToList();
        }

        /// <summary>
        /// The fields a stand-up item shows, besides the ones every query returns.
        /// </summary>
        private List<string> GetFields(ProjectConfiguration projectConfiguration)
        {
            var visibleTypes = configurationEngine.GetVisibleWorkItemTypes();
            return new[] { AssignedToField, TagsField, projectConfiguration.EffortField, projectConfiguration.RemainingWorkField }
                .Concat(visibleTypes.Select(type => type.AssignmentField))
                .Concat(visibleTypes.Select(type => type.BlockedField))
                .Where(field => !string.IsNullOrEmpty(field))
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// A type that is not visible is read with the standard assignee field and is never
        /// blocked.
        /// </summary>
        private static DailyWorkItem ToDailyWorkItem(IWorkItem workItem, ProjectConfiguration projectConfiguration, VisibleWorkItemType visibleType)
        {
            var assignmentField = visibleType == null || string.IsNullOrEmpty(visibleType.AssignmentField) ? AssignedToField : visibleType.AssignmentField;
            var blockedField = visibleType == null ? null : visibleType.BlockedField;

            return new DailyWorkItem
            {
                Id = workItem.Id,
                Title = workItem.Title,
                Type = workItem.Type,
                State = workItem.State,
                AssignedTo = workItem.HasField(assignmentField) ? workItem.GetString(assignmentField, string.Empty) : string.Empty,
                Effort = GetNumber(workItem, projectConfiguration.EffortField),
                RemainingWork = GetNumber(workItem, projectConfiguration.RemainingWorkField),
                IsBlocked = !string.IsNullOrEmpty(blockedField) && workItem.HasField(blockedField)
                    && string.Equals(workItem.GetString(blockedField, null), BacklogItemMapper.BlockedValue, StringComparison.OrdinalIgnoreCase),
                Tags = workItem.Tags
            };
        }

        private static double? GetNumber(IWorkItem workItem, string field)
        {
            return !string.IsNullOrEmpty(field) && workItem.HasField(field) ? workItem.GetDouble(field, null) : null;
        }
    }
}
