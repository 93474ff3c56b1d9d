using System;
using System.Linq;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services.Configuration.ColumnsItems;

namespace Pelvorix.AldaVio.Domain.Services.Actions
{
    public class ChangeStateAction : IWorkItemAction
    {
        private readonly string state;

        public ChangeStateAction(string state)
        {
            this.state = state;
        }

        /// <summary>
        /// The state is set as given. Nothing here checks it against the type's states.
        /// </summary>
        public void Execute(WorkItem workItem)
        {
            workItem.State = state;
        }
    }

    /// <summary>
    /// A column that shows assigned items takes the current user as assignee of an unassigned
    /// item; a column that shows unassigned items clears the assignee.
    /// </summary>
    public class AssignmentOnColumnChangeAction : IWorkItemAction
    {
        private readonly IApplicationContext applicationContext;
        private readonly Column nextColumn;

        public AssignmentOnColumnChangeAction(IApplicationContext applicationContext, Column nextColumn)
        {
            this.applicationContext = applicationContext;
            this.nextColumn = nextColumn;
        }

        public void Execute(WorkItem workItem)
        {
            // An item that already has an assignee keeps it. Only an empty or null assignee is
            // replaced.
            if (nextColumn.AssigneeRestriction == AssigneeRestrictionType.Assigned && string.IsNullOrEmpty((string)workItem["System.AssignedTo"]))
                workItem["System.AssignedTo"] = CurrentUser.Name(applicationContext);
            else if (nextColumn.AssigneeRestriction == AssigneeRestrictionType.Unassigned)
                workItem["System.AssignedTo"] = string.Empty;
        }
    }

    public class AssignmentOnCustomBoardsColumnChangeAction : IWorkItemAction
    {
        private readonly IApplicationContext applicationContext;
        private readonly FastTrackColumn nextColumn;

        public AssignmentOnCustomBoardsColumnChangeAction(IApplicationContext applicationContext, FastTrackColumn nextColumn)
        {
            this.applicationContext = applicationContext;
            this.nextColumn = nextColumn;
        }

        public void Execute(WorkItem workItem)
        {
            // Unlike the task board column, this overwrites an existing assignee. Other options
            // leave the field alone.
            if (nextColumn.AssignmentOption == FastTrackColumnAssignmentOption.Assign)
                workItem["System.AssignedTo"] = CurrentUser.Name(applicationContext);
            else if (nextColumn.AssignmentOption == FastTrackColumnAssignmentOption.Unassign)
                workItem["System.AssignedTo"] = string.Empty;
        }
    }

    /// <summary>
    /// An item moved into the done column has no work remaining.
    /// </summary>
    public class ClearWorkRemainingOnColumnChangeAction : IWorkItemAction
    {
        private readonly IApplicationContext applicationContext;
        private readonly Column nextColumn;

        public ClearWorkRemainingOnColumnChangeAction(IApplicationContext applicationContext, Column nextColumn)
        {
            this.applicationContext = applicationContext;
            this.nextColumn = nextColumn;
        }

        public void Execute(WorkItem workItem)
        {
            var configuration = applicationContext.Project.CurrentProject.AldaVioConfiguration;
            var workRemaining = configuration.Features.Statistics.WorkRemainingField;
            // The field is written only when it applies to the item's type. Moves to any other
            // column leave remaining work as it is.
            if (nextColumn == configuration.TaskBoard.Columns.DoneColumn && workRemaining.CanCalculateFor(workItem))
                workItem[workRemaining.ReferenceName] = 0d;
        }
    }

    /// <summary>
    /// An item reopened out of the done states with no work remaining gets its original estimate
    /// back as remaining work.
    /// </summary>
    public class ResetWorkRemainingWhenRequiredAction : IWorkItemAction
    {
        private readonly IApplicationContext applicationContext;

        public ResetWorkRemainingWhenRequiredAction(IApplicationContext applicationContext)
        {
            this.applicationContext = applicationContext;
        }

        public void Execute(WorkItem workItem)
        {
            var configuration = applicationContext.Project.CurrentProject.AldaVioConfiguration;
            var statistics = configuration.Features.Statistics;
            var doneStates = configuration.TaskBoard.Columns.DoneColumn.ColumnStates.GetWorkItemTypeStates(new BacklogItemType { Name = workItem.Type.Name }).States;
            // Nothing changes for items in a done state, or when either field does not apply to
            // the type.
            if (doneStates.Contains(workItem.State) || !statistics.WorkRemainingField.CanCalculateFor(workItem) || !statistics.OriginalEstimateField.CanCalculateFor(workItem))
                return;
            // A null remaining value counts as zero. Any positive remaining work is kept.
            if (Convert.ToDouble(workItem[statistics.WorkRemainingField.ReferenceName] ?? 0d) == 0d)
                workItem[statistics.WorkRemainingField.ReferenceName] = workItem[statistics.OriginalEstimateField.ReferenceName];
        }
    }

    public class ChangeFastTrackStateAction : IWorkItemAction
    {
        private readonly IApplicationContext applicationContext;
        private readonly string fastTrackState;

        public ChangeFastTrackStateAction(IApplicationContext applicationContext, string fastTrackState)
        {
            this.applicationContext = applicationContext;
            this.fastTrackState = fastTrackState;
        }

        public void Execute(WorkItem workItem)
        {
            var field = applicationContext.Project.CurrentProject.AldaVioConfiguration.Features.FastTrackField;
            // Items whose type lacks the fast track field are left unchanged.
            if (field.CanCalculateFor(workItem))
                workItem[field.ReferenceName] = fastTrackState;
        }
    }

    internal static class CurrentUser
    {
        public static string Name(IApplicationContext applicationContext)
        {
            // The display name of the signed-in identity is what gets written into
            // System.AssignedTo.
            return applicationContext.WorkItemStore.TeamProjectCollection.AuthorizedIdentity.DisplayName;
        }
    }
}
