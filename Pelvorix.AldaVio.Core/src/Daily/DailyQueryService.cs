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
    /// configuration sets them; impediments are the template's Impediment items not yet closed. A
    /// chosen iteration or area narrows the team's iterations or areas to those under it, or, when
    /// none of them is under it, gives the whole subtree, as the widget queries do.
    /// </summary>
    public class DailyQueryService : IDailyQueryService
    {
        private const string ImpedimentWorkItemType = "Impediment";
        private const string AssignedToField = "System.AssignedTo";
        private const string TagsField = "System.Tags";
        private const string ClosedDateField = "Microsoft.VSTS.Common.ClosedDate";

        private readonly IWorkItemQueryService queryService;
        private readonly IWorkItemLinkQueryService linkQueryService;
        private readonly IProjectDao projectDao;
        private readonly IIterationDao iterationDao;
        private readonly IAreaDao areaDao;
        private readonly IConfigurationEngine configurationEngine;

        public DailyQueryService(IWorkItemQueryService queryService, IWorkItemLinkQueryService linkQueryService,
            IProjectDao projectDao, IIterationDao iterationDao, IAreaDao areaDao, IConfigurationEngine configurationEngine)
        {
            this.queryService = queryService;
            this.linkQueryService = linkQueryService;
            this.projectDao = projectDao;
            this.iterationDao = iterationDao;
            this.areaDao = areaDao;
            this.configurationEngine = configurationEngine;
        }

        /// <summary>
        /// The requirements in rank order, each with its tasks.
        /// </summary>
        public IEnumerable<DailyWorkItem> GetAllWorkItems(string projectName, int? iterationId, int? areaId, ProjectConfiguration projectConfiguration, Guid? teamId)
        {
            var requirements = GetDailyWorkItems(projectName, iterationId, areaId, projectConfiguration, teamId,
                restriction => GeneralQueryBuilder.BuildAllWorkItemQuery(projectConfiguration, restriction, GetRequirementTypes()));
            // Fills Children on the same list objects that are returned.
            AddChildren(projectName, requirements, projectConfiguration, teamId);
            return requirements;
        }

        public IEnumerable<DailyWorkItem> GetBlockedTasks(string projectName, int? iterationId, int? areaId, ProjectConfiguration projectConfiguration, Guid? teamId)
        {
            // Blocked is worked out per item from its type's blocked field, so the filter runs in
            // memory after the query.
            return GetDailyWorkItems(projectName, iterationId, areaId, projectConfiguration, teamId,
                    restriction => GeneralQueryBuilder.BuildAllWorkItemQuery(projectConfiguration, restriction, GetTaskTypes()))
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

            // Only links from this parent are kept; Distinct makes a task linked twice appear
            // once.
            return linkQueryService.GetLinks(query)
                .Where(link => link.SourceId == parentId)
                .Select(link => link.TargetId)
                .Distinct()
                .ToList();
        }

        public IEnumerable<DailyWorkItem> GetImpediments(string projectName, int? iterationId, int? areaId, ProjectConfiguration projectConfiguration, Guid? teamId)
        {
            return GetDailyWorkItems(projectName, iterationId, areaId, projectConfiguration, teamId,
                restriction => GeneralQueryBuilder.BuildAllWorkItemQuery(projectConfiguration, restriction, new[] { ImpedimentWorkItemType }).IncludeField(ClosedDateField),
                workItem => workItem.GetDate(ClosedDateField, null) == null);
        }

        /// <summary>
        /// The requirement with its tasks, or nothing when the requirement is outside the
        /// iteration, area or team.
        /// </summary>
        public IEnumerable<DailyWorkItem> GetWorkItem(string project, int requirementId, int? iterationId, int? areaId, ProjectConfiguration projectConfiguration, Guid teamId)
        {
            var requirements = GetDailyWorkItems(project, iterationId, areaId, projectConfiguration, teamId,
                restriction => GeneralQueryBuilder.BuildAllWorkItemQuery(projectConfiguration, restriction, new[] { requirementId }, Enumerable.Empty<string>()));
            AddChildren(project, requirements, projectConfiguration, teamId);
            return requirements;
        }

        public IEnumerable<DailyWorkItem> GetLinkedItems(string projectName, IEnumerable<int> linkedItemIds, ProjectConfiguration projectConfiguration, Guid? teamId)
        {
            var ids = linkedItemIds.ToList();
            // No query is sent for an empty id list.
            if (!ids.Any())
            {
                return new List<DailyWorkItem>();
            }

            // Children are limited by the team's restrictions only, not by the chosen iteration or
            // area, and come back in rank order.
            var query = GeneralQueryBuilder.BuildAllWorkItemQuery(projectConfiguration, projectDao.GetTeamRestrictions(projectName, teamId, false), ids, Enumerable.Empty<string>())
                .OrderBy(projectConfiguration.RankingField);
            return GetDailyWorkItems(query, projectConfiguration, workItem => true);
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

            // One link query covers all requirements; targets in the hidden state are left out.
            var query = new ChildWorkItemQuery()
                .ForSource(requirements.Select(r => r.Id).ToArray())
                .InProject(projectConfiguration.ProjectName)
                .ExcludeTargetState(projectConfiguration.HiddenState);
            foreach (var type in GetTaskTypes())
            {
                query.IncludeTargetType(type);
            }

            // Rows with source 0 are the link query's top-level entries, not links, so only real
            // parent-child pairs remain.
            var links = linkQueryService.GetLinks(query).Where(link => link.SourceId != 0).ToList();
            // A task linked under two requirements is read once and placed under both.
            var children = GetLinkedItems(projectName, links.Select(link => link.TargetId).Distinct(), projectConfiguration, teamId).ToList();

            foreach (var requirement in requirements)
            {
                var childIds = links.Where(link => link.SourceId == requirement.Id).Select(link => link.TargetId).ToList();
                // Children keep the rank order of the item read, not the link order. A linked task
                // that fails the team restrictions is missing here.
                requirement.Children = children.Where(child => childIds.Contains(child.Id)).ToList();
            }
        }

        /// <summary>
        /// Builds the query for the team's iterations and areas under the chosen ones, adds the
        /// chosen subtree for a kind the team does not restrict, and reads the items that pass the
        /// filter.
        /// </summary>
        private List<DailyWorkItem> GetDailyWorkItems(string projectName, int? iterationId, int? areaId, ProjectConfiguration projectConfiguration, Guid? teamId,
            Func<TeamRestriction, WorkItemQuery> buildQuery, Func<IWorkItem, bool> filter = null)
        {
            string iterationPath = null;
            string areaPath = null;
            // The project is looked up only when an iteration or area is chosen.
            if (iterationId.HasValue || areaId.HasValue)
            {
                var projectGuid = new Guid(projectDao.GetProject(projectName).Guid);
                iterationPath = iterationId.HasValue ? projectDao.GetIteration(projectGuid, iterationId.Value).Path : null;
                areaPath = areaId.HasValue ? projectDao.GetArea(projectGuid, areaId.Value).Path : null;
            }

            TeamRestriction restriction = null;
            if (teamId.HasValue)
            {
                restriction = new TeamRestriction
                {
                    Iterations = iterationDao.GetTeamIterationRestrictionsUnder(iterationPath, projectName, teamId.Value, false).ToList(),
                    Areas = areaDao.GetTeamAreaRestrictionsUnder(areaPath ?? projectName, projectName, teamId.Value, false).ToList()
                };
            }

            var query = buildQuery(restriction);
            // With no team, or no team iteration under the chosen one, the whole chosen subtree
            // applies; this can widen the result beyond the team's iterations.
            if (iterationPath != null && (restriction == null || !restriction.Iterations.Any()))
            {
                query.UnderIterationPath(iterationPath);
            }

            if (areaPath != null && (restriction == null || !restriction.Areas.Any()))
            {
                query.UnderAreaPath(areaPath);
            }

            // A null filter keeps every item.
            return GetDailyWorkItems(query, projectConfiguration, filter ?? (workItem => true));
        }

        private List<DailyWorkItem> GetDailyWorkItems(WorkItemQuery query, ProjectConfiguration projectConfiguration, Func<IWorkItem, bool> filter)
        {
            foreach (var field in GetFields(projectConfiguration))
            {
                query.IncludeField(field);
            }

            // The visible types are read once per call, not once per item. A type that is not
            // visible maps to null, which ToDailyWorkItem handles.
            var visibleTypes = configurationEngine.GetVisibleWorkItemTypes();
            return queryService.GetWorkItems(query)
                .Where(filter)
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
            // Null or empty names, such as an effort field a project lacks, are dropped; Distinct
            // requests a field shared by several types only once.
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
            // Each type may name its own assignee field; System.AssignedTo is the fallback.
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
            // Null when the field is not configured or the item lacks it, so 0 still means an
            // entered zero.
            return !string.IsNullOrEmpty(field) && workItem.HasField(field) ? workItem.GetDouble(field, null) : null;
        }
    }
}
