using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services.Configuration.CardItems;
using Pelvorix.AldaVio.Domain.Services.Configuration.ColumnsItems;
using Pelvorix.AldaVio.Domain.Services.Configuration.Types;
using System;
using System.Collections.Generic;

#nullable enable
namespace Pelvorix.AldaVio.Domain.Services.Configuration
{
    /// <summary>
    /// Configuration engine interface.
    /// </summary>
    public interface IConfigurationEngine
    {
        /// <summary>
        /// Gets the invisible state name.
        /// </summary>
        string CloakedState { get; }

        /// <summary>
        /// Gets page load size when loading the planning board.
        /// </summary>
        int PlanningBoardLoadMoreSteps { get; }

        /// <summary>
        /// Can it be deleted?
        /// </summary>
        /// <param name="backlogItem">Backlog item.</param>
        /// <returns>Boolean.</returns>
        bool CanBeDeleted(IBacklogItem backlogItem);

        /// <summary>
        /// Gets the column for given column type.
        /// </summary>
        /// <param name="columnType">Specified column type.</param>
        /// <returns>Column object.</returns>
        Column GetColumn(string columnType);

        /// <summary>
        /// Gets the columns.
        /// </summary>
        /// <returns>The columns.</returns>
        Columns GetColumns();

        /// <summary>
        /// Get the color for given work item type.
        /// </summary>
        /// <param name="backlogItemType">BacklogItemType.</param>
        /// <returns>Color in string format (html compatible).</returns>
        string GetColorFor(string backlogItemType);

        /// <summary>
        /// Card sections for the planning board, per item type.
        /// </summary>
        List<Section> GetPlanningBoardCardSections(BacklogItemType backlogItemType);

        /// <summary>
        /// Card sections for the task board, which can differ from the planning board.
        /// </summary>
        List<Section> GetTaskBoardCardSections(BacklogItemType backlogItemType);

        /// <summary>
        /// Tells if a field is editable or not.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <returns>A boolean indicating whether the field is editable or not.</returns>
        bool IsFieldEditable(BacklogItemField field);

        /// <summary>
        /// Returns the configured visible work item types.
        /// </summary>
        /// <returns>The configured visible work item types.</returns>
        VisibleWorkItemTypes GetVisibleWorkItemTypes();

        /// <summary>
        /// Returns the configured rank field name.
        /// </summary>
        /// <returns>The configured rank field name.</returns>
        string GetRankField();

        /// <summary>
        /// Returns the configured effort field name.
        /// </summary>
        /// <returns>The configured effort field name.</returns>
        string GetEffortField();

        /// <summary>
        /// Returns the visible work item type for the given work item type.
        /// </summary>
        /// <param name="backlogItemType">The work item type.</param>
        /// <returns>The visible work item type.</returns>
        VisibleWorkItemType GetVisibleWorkItemType(BacklogItemType backlogItemType);

        /// <summary>
        /// Returns the configured color for the given backlog item's state.
        /// </summary>
        /// <param name="backlogItem">The backlog item.</param>
        /// <returns>The configured color.</returns>
        string GetStateColor(IBacklogItem backlogItem);

        /// <summary>
        /// Returns the text shown as the item's description.
        /// </summary>
        string GetDescription(IBacklogItem backlogItem);

        /// <summary>
        /// Lists which child link types are allowed under the given parent type.
        /// </summary>
        WorkItemLinks GetAllowedLinks(VisibleWorkItemType parentWorkItemType);

        /// <summary>
        /// The assignment field can differ per work item type.
        /// </summary>
        string GetAssignmentFieldFor(string workItemType);

        /// <summary>
        /// Work item types that may have children on a sprint backlog.
        /// </summary>
        List<string> GetTypesAllowingChildrenOnSprintBacklog();

        /// <summary>
        /// Returns null when no decimal precision is configured for the field.
        /// </summary>
        int? DecimalPrecision(BacklogItemField field);

        /// <summary>
        /// Returns the workflow states configured by work item type.
        /// </summary>
        /// <returns>The workflow states dictionary (states by work item type).</returns>
        Dictionary<string, List<string>> GetWorkflowStatesByType();

        /// <summary>
        /// True when the type can be used on fast track boards.
        /// </summary>
        bool WorkItemTypeSupportsFastTrack(string workItemType);

        List<VisibleWorkItemType> GetWorkItemTypesThatSupportsFastTrack();

        /// <summary>
        /// Name of the configured business value field.
        /// </summary>
        string GetBusinessValueField();

        /// <summary>
        /// Allowed child states, keyed by work item type name.
        /// </summary>
        Dictionary<string, List<string>> GetAllowedChildStatesByWorkItemType();

        /// <summary>
        /// Project-specific counterpart of GetEffortField().
        /// </summary>
        string GetEffortField(IProject project);

        /// <summary>
        /// Computes allowed child states for the given project and iteration.
        /// </summary>
        Dictionary<string, List<string>> GetAllowedChildStatesByWorkItemType(IProject project, int iterationId);

        /// <summary>
        /// Project-specific counterpart of GetColorFor(string).
        /// </summary>
        string GetColorFor(IProject project, string backlogItemType);

        string GetWorkRemainingField();

        /// <summary>
        /// True when the work item type is configured as visible.
        /// </summary>
        bool IsVisibleWorkItemType(string workItemType);
        /// <summary>
        /// Drops cached configuration so that the next read loads it again.
        /// </summary>
        void ClearCache();
    }
}
