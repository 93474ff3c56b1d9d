using System;
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services.Configuration.CardItems;
using Pelvorix.AldaVio.Domain.Services.Configuration.ColumnsItems;
using Pelvorix.AldaVio.Domain.Services.Configuration.FeaturesItems;
using Pelvorix.AldaVio.Domain.Services.Configuration.Types;

namespace Pelvorix.AldaVio.Domain.Services.Configuration
{
    /// <summary>
    /// Answers from the configuration of the current project, or of the project an item belongs
    /// to. The workflow states read from the server are kept per project until ClearCache.
    /// </summary>
    public class CachedConfigurationEngine : IConfigurationEngine
    {
        private readonly IApplicationContext applicationContext;
        private readonly object cacheLock = new object();
        private readonly Dictionary<string, Dictionary<string, List<string>>> workflowStatesByProject = new Dictionary<string, Dictionary<string, List<string>>>();

        public CachedConfigurationEngine(IApplicationContext applicationContext)
        {
            this.applicationContext = applicationContext;
        }

        private IProject CurrentProject
        {
            get { return applicationContext.Project.CurrentProject; }
        }

        private AldaVioConfiguration Configuration
        {
            get { return CurrentProject.AldaVioConfiguration; }
        }

        public string CloakedState
        {
            get { return Configuration.Features.CloakedState.Value; }
        }

        public int PlanningBoardLoadMoreSteps
        {
            get { return Configuration.PlanningBoard.PageSize; }
        }

        /// <summary>
        /// Deleting moves the item to the cloaked state, so the item must be allowed to go there.
        /// </summary>
        public bool CanBeDeleted(IBacklogItem backlogItem)
        {
            var cloakedState = backlogItem.Project.AldaVioConfiguration.Features.CloakedState;
            return cloakedState.IsConfigured && backlogItem.AllowedStates.Contains(cloakedState.Value);
        }

        /// <summary>
        /// No column of that type gives null.
        /// </summary>
        public Column GetColumn(string columnType)
        {
            return GetColumns().FirstOrDefault(column => column.ColumnType == columnType);
        }

        public Columns GetColumns()
        {
            return Configuration.TaskBoard.Columns;
        }

        public string GetColorFor(string backlogItemType)
        {
            return GetColorFor(CurrentProject, backlogItemType);
        }

        public string GetColorFor(IProject project, string backlogItemType)
        {
            return project.AldaVioConfiguration.CardStyles.GetCardStyle(backlogItemType).Color;
        }

        public List<Section> GetPlanningBoardCardSections(BacklogItemType backlogItemType)
        {
            return Configuration.PlanningBoard.ListCards.GetCard(backlogItemType).Sections;
        }

        public List<Section> GetTaskBoardCardSections(BacklogItemType backlogItemType)
        {
            return Configuration.TaskBoard.ColumnCards.GetCard(backlogItemType).Sections;
        }

        /// <summary>
        /// A system field is never edited on a card, even where the server allows it.
        /// </summary>
        public bool IsFieldEditable(BacklogItemField field)
        {
            return field.IsEditable && !Configuration.SystemFields.Contains(field.ReferenceName);
        }

        public VisibleWorkItemTypes GetVisibleWorkItemTypes()
        {
            return Configuration.VisibleWorkItemTypes;
        }

        public string GetRankField()
        {
            return GetFieldName(Configuration.Features.RankField);
        }

        public string GetEffortField()
        {
            return GetEffortField(CurrentProject);
        }

        /// <summary>
        /// The effort of an item is its story points.
        /// </summary>
        public string GetEffortField(IProject project)
        {
            return GetFieldName(project.AldaVioConfiguration.Features.Statistics.StoryPointsField);
        }

        public string GetBusinessValueField()
        {
            return GetFieldName(Configuration.Features.Statistics.BusinessValueField);
        }

        public string GetWorkRemainingField()
        {
            return GetFieldName(Configuration.Features.Statistics.WorkRemainingField);
        }

        /// <summary>
        /// A type that is not visible gives null.
        /// </summary>
        public VisibleWorkItemType GetVisibleWorkItemType(BacklogItemType backlogItemType)
        {
            return Configuration.VisibleWorkItemTypes.GetWorkItemType(backlogItemType.Name);
        }

        public bool IsVisibleWorkItemType(string workItemType)
        {
            return Configuration.VisibleWorkItemTypes.GetWorkItemType(workItemType) != null;
        }

        /// <summary>
        /// A type or state with no colour configured gives an empty string.
        /// </summary>
        public string GetStateColor(IBacklogItem backlogItem)
        {
            var stateColors = backlogItem.Project.AldaVioConfiguration.StateConfiguration.FindByType(backlogItem.BacklogItemType.Name);
            var stateColor = stateColors == null ? null : stateColors.FindByName(backlogItem.State);
            return stateColor == null ? string.Empty : stateColor.Color;
        }

        /// <summary>
        /// The value of the type's description field; empty when the type is not visible or the
        /// item lacks that field.
        /// </summary>
        public string GetDescription(IBacklogItem backlogItem)
        {
            var visibleWorkItemType = backlogItem.Project.AldaVioConfiguration.VisibleWorkItemTypes.GetWorkItemType(backlogItem.BacklogItemType.Name);
            if (visibleWorkItemType == null
                || string.IsNullOrEmpty(visibleWorkItemType.DescriptionField)
                || !backlogItem.Fields.ContainsKey(visibleWorkItemType.DescriptionField))
            {
                return string.Empty;
            }

            return Convert.ToString(backlogItem.Fields[visibleWorkItemType.DescriptionField].Value);
        }

        public WorkItemLinks GetAllowedLinks(VisibleWorkItemType parentWorkItemType)
        {
            return parentWorkItemType.NoLinksAllowed ? new WorkItemLinks() : parentWorkItemType.Links;
        }

        /// <summary>
        /// A type that is not visible has no assignment field and gives null.
        /// </summary>
        public string GetAssignmentFieldFor(string workItemType)
        {
            var visibleWorkItemType = Configuration.VisibleWorkItemTypes.GetWorkItemType(workItemType);
            return visibleWorkItemType == null ? null : visibleWorkItemType.AssignmentField;
        }

        /// <summary>
        /// The visible types that allow links to children.
        /// </summary>
        public List<string> GetTypesAllowingChildrenOnSprintBacklog()
        {
            return Configuration.VisibleWorkItemTypes
                .Where(visibleWorkItemType => !visibleWorkItemType.NoLinksAllowed)
                .Select(visibleWorkItemType => visibleWorkItemType.Name)
                .ToList();
        }

        /// <summary>
        /// The precision set on a card section that shows this field; null when no section sets
        /// one.
        /// </summary>
        public int? DecimalPrecision(BacklogItemField field)
        {
            var section = Configuration.PlanningBoard.ListCards
                .Concat(Configuration.TaskBoard.ColumnCards)
                .SelectMany(card => card.Sections)
                .FirstOrDefault(s => s.ReferenceName == field.ReferenceName && s.DecimalPrecisionSpecified);

            return section == null ? (int?)null : section.DecimalPrecision;
        }

        /// <summary>
        /// The server's workflow states of each visible type of the current project, read once
        /// per project and template until ClearCache.
        /// </summary>
        public Dictionary<string, List<string>> GetWorkflowStatesByType()
        {
            var project = CurrentProject;
            var cacheKey = project.Guid + "/" + project.AldaVioConfiguration.Name;
            lock (cacheLock)
            {
                Dictionary<string, List<string>> workflowStates;
                if (!workflowStatesByProject.TryGetValue(cacheKey, out workflowStates))
                {
                    workflowStates = project.AldaVioConfiguration.VisibleWorkItemTypes
                        .ToDictionary(visibleWorkItemType => visibleWorkItemType.Name, visibleWorkItemType => project.GetWorkflowStatesFor(visibleWorkItemType.Name));
                    workflowStatesByProject[cacheKey] = workflowStates;
                }

                return workflowStates;
            }
        }

        /// <summary>
        /// A type supports fast track when the project gives it the configured fast track field.
        /// </summary>
        public bool WorkItemTypeSupportsFastTrack(string workItemType)
        {
            var fastTrackField = Configuration.Features.FastTrackField;
            return !fastTrackField.IsEmpty && CurrentProject.ContainsField(fastTrackField.ReferenceName, workItemType);
        }

        public List<VisibleWorkItemType> GetWorkItemTypesThatSupportsFastTrack()
        {
            return Configuration.VisibleWorkItemTypes
                .Where(visibleWorkItemType => WorkItemTypeSupportsFastTrack(visibleWorkItemType.Name))
                .ToList();
        }

        /// <summary>
        /// The configuration restricts no child item to certain states, so this gives null, which
        /// the queries read as no restriction.
        /// </summary>
        public Dictionary<string, List<string>> GetAllowedChildStatesByWorkItemType()
        {
            return null;
        }

        public Dictionary<string, List<string>> GetAllowedChildStatesByWorkItemType(IProject project, int iterationId)
        {
            return GetAllowedChildStatesByWorkItemType();
        }

        public void ClearCache()
        {
            lock (cacheLock)
            {
                workflowStatesByProject.Clear();
            }
        }

        /// <summary>
        /// An empty or invalid field gives an empty string.
        /// </summary>
        private static string GetFieldName(FeatureField field)
        {
            return field.IsConfigured ? field.ReferenceName : string.Empty;
        }
    }
}
