using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Projects;

namespace Pelvorix.AldaVio.Domain.Mappers
{
    /// <summary>
    /// Builds backlog items from work items: the fields that the project's configuration uses,
    /// and what the configuration says about the item's type and state.
    /// </summary>
    public static class BacklogItemMapper
    {
        /// <summary>
        /// The value of a blocked field that marks an item as blocked.
        /// </summary>
        public const string BlockedValue = "Yes";

        /// <summary>
        /// Only the type's name and description come from here. Everything else is filled by
        /// RefreshFrom, so new items and refreshed items go through the same mapping.
        /// </summary>
        public static IBacklogItem ToBacklogItem(WorkItem workItem, IProject project)
        {
            var backlogItemType = new BacklogItemType { Name = workItem.Type.Name, Description = workItem.Type.Description };
            var backlogItem = new BacklogItem(project, backlogItemType);
            RefreshFrom(backlogItem, workItem);
            return backlogItem;
        }

        /// <summary>
        /// Items of another project are left out and listed in itemsOutsideProject; the others get
        /// their parent from childToParent and know whether they are a parent.
        /// </summary>
        public static IBacklogItem ToBacklogItem(WorkItem workItem, IProject project, List<int> parents, Dictionary<int, int> childToParent, List<int> itemsOutsideProject)
        {
            // Projects are compared by id. The null return means callers have to skip null items.
            if (workItem.Project.Id != project.Id)
            {
                itemsOutsideProject.Add(workItem.Id);
                return null;
            }

            var backlogItem = ToBacklogItem(workItem, project);
            int parentId;
            // 0 stands for no parent, which is what IsChild tests.
            backlogItem.ParentId = childToParent.TryGetValue(workItem.Id, out parentId) ? parentId : 0;
            backlogItem.HasChildren = parents.Contains(workItem.Id);
            return backlogItem;
        }

        /// <summary>
        /// Fields and AllowedStates are cleared before they are filled, so nothing from an earlier
        /// refresh lingers when the configuration or the item changes.
        /// </summary>
        public static void RefreshFrom(IBacklogItem backlogItem, WorkItem workItem)
        {
            var configuration = backlogItem.Project.AldaVioConfiguration;
            var backlogItemType = backlogItem.BacklogItemType;
            var visibleType = configuration.VisibleWorkItemTypes.GetWorkItemType(backlogItemType.Name);

            backlogItem.Id = workItem.Id;
            backlogItem.Title = workItem.Title;
            backlogItem.State = workItem.State;
            backlogItem.IterationId = workItem.IterationId;
            backlogItem.AreaId = workItem.AreaId;
            // An item without a changed date, such as a new unsaved one, gets the local time now.
            backlogItem.ChangedDate = workItem.Fields.Contains("System.ChangedDate") && workItem["System.ChangedDate"] != null ? (DateTime)workItem["System.ChangedDate"] : DateTime.Now;

            backlogItem.Fields.Clear();
            // A type not configured as visible gets the project-wide set of used fields. Fields
            // that this work item lacks are skipped, so Fields holds only fields the item has.
            foreach (var field in (visibleType == null ? configuration.GetUsedFields(backlogItem.Project) : configuration.GetUsedFields(backlogItemType, backlogItem.Project)).Where(f => workItem.Fields.Contains(f)))
                backlogItem.Fields[field] = new BacklogItemField { ReferenceName = field, Name = workItem.Fields[field].Name, HelpText = workItem.Fields[field].FieldDefinition.HelpText, Value = workItem[field], IsEditable = workItem.Fields[field].IsEditable };

            backlogItem.AllowedStates.Clear();
            backlogItem.AllowedStates.AddRange(workItem.Fields["System.State"].AllowedValues);

            backlogItem.AssignedToField = visibleType != null && !string.IsNullOrEmpty(visibleType.AssignmentField) ? visibleType.AssignmentField : "System.AssignedTo";
            // Convert.ToString turns null into an empty string, so AssignedTo is never null.
            backlogItem.AssignedTo = workItem.Fields.Contains(backlogItem.AssignedToField) ? Convert.ToString(workItem[backlogItem.AssignedToField]) : string.Empty;
            backlogItem.BlockedField = visibleType == null ? null : visibleType.BlockedField;
            backlogItem.BlockedValue = BlockedValue;

            var rankField = configuration.Features.RankField;
            backlogItem.RankField = rankField.ReferenceName;
            // Rank stays null when the rank field isn't configured, when the item lacks it, or
            // when its value is null.
            backlogItem.Rankable = rankField.IsConfigured && workItem.Fields.Contains(rankField.ReferenceName);
            backlogItem.Rank = backlogItem.Rankable && workItem[rankField.ReferenceName] != null ? (long?)Convert.ToInt64(workItem[rankField.ReferenceName]) : null;

            var columns = configuration.TaskBoard.Columns;
            // The first column whose states for this type include the item's state wins. An item
            // in an unmapped state gets no column type, counts as not done and is not in progress.
            var column = columns.FirstOrDefault(c => c.ColumnStates.GetWorkItemTypeStates(backlogItemType).States.Contains(workItem.State));
            backlogItem.ColumnType = column == null ? null : column.ColumnType;
            backlogItem.IsNotDone = column == null || column != columns.DoneColumn;
            // In progress means any mapped column except the first and the done column.
            backlogItem.IsInProgress = column != null && column != columns.First() && column != columns.DoneColumn;

            var fastTrackField = configuration.Features.FastTrackField;
            backlogItem.FastTrackStateField = fastTrackField.ReferenceName;
            backlogItem.FastTrackEnabled = fastTrackField.IsConfigured && workItem.Fields.Contains(fastTrackField.ReferenceName);
            if (backlogItem.FastTrackEnabled)
            {
                var fastTrackValue = Convert.ToString(workItem[fastTrackField.ReferenceName]);
                backlogItem.IsExpedite = FastTrackStateValue.IsExpedite(fastTrackValue);
                // This entry replaces any copy from the used fields. It holds the state without
                // the expedite mark and is always editable.
                backlogItem.Fields[fastTrackField.ReferenceName] = new BacklogItemField { ReferenceName = fastTrackField.ReferenceName, Name = workItem.Fields[fastTrackField.ReferenceName].Name, HelpText = workItem.Fields[fastTrackField.ReferenceName].FieldDefinition.HelpText, Value = FastTrackStateValue.StateOf(fastTrackValue), IsEditable = true };
            }

            var teamFieldConfiguration = backlogItem.Project.TeamFieldConfiguration;
            // With no team field configuration, or a work item lacking the field, TeamField stays
            // null.
            backlogItem.TeamFieldEnabled = teamFieldConfiguration != null && workItem.Fields.Contains(teamFieldConfiguration.ReferenceName);
            backlogItem.TeamFieldReferenceName = teamFieldConfiguration == null ? null : teamFieldConfiguration.ReferenceName;
            backlogItem.TeamField = backlogItem.TeamFieldEnabled ? Convert.ToString(workItem[teamFieldConfiguration.ReferenceName]) : null;
        }
    }

    /// <summary>
    /// A custom board keeps the item's column in its fast-track field, with a mark when the item is
    /// expedited.
    /// </summary>
    public static class FastTrackStateValue
    {
        private const string ExpediteMark = "|expedite";

        /// <summary>
        /// For example, Of("Doing", true) gives "Doing|expedite", and a null state with no expedite
        /// gives "".
        /// </summary>
        public static string Of(string state, bool isExpedite)
        {
            return (state ?? string.Empty) + (isExpedite ? ExpediteMark : string.Empty);
        }

        public static bool IsExpedite(string value)
        {
            // The match is ordinal and case-sensitive, so "Doing|Expedite" does not count as
            // expedited.
            return value != null && value.EndsWith(ExpediteMark, StringComparison.Ordinal);
        }

        public static string StateOf(string value)
        {
            // For example, "Doing|expedite" gives "Doing". Values without the mark, and null, come
            // back unchanged.
            return IsExpedite(value) ? value.Substring(0, value.Length - ExpediteMark.Length) : value;
        }
    }
}
