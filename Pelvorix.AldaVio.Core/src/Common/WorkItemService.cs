using System;
using System.Globalization;
using Microsoft.TeamFoundation;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Domain.Core.Tfs;
using Pelvorix.AldaVio.Domain.Properties;

namespace Pelvorix.AldaVio.Core.Common
{
    /// <summary>
    /// Changes single fields of a work item and saves it at once. Numbers are read in the invariant
    /// culture, so "2.5" is two and a half; text that is no number throws FormatException. A value
    /// the item refuses throws InvalidArgumentValueException, a state it cannot move to
    /// ValidationException.
    /// </summary>
    public class WorkItemService : IWorkItemService
    {
        private const string StateField = "System.State";
        private const string AssignedToField = "System.AssignedTo";
        private const string AreaIdField = "System.AreaId";
        private const string AreaPathField = "System.AreaPath";
        private const string IterationIdField = "System.IterationId";
        private const string IterationPathField = "System.IterationPath";

        private readonly IWorkItemStoreProvider storeProvider;
        private readonly IProjectConfigurationService projectConfigurationService;

        public WorkItemService(IWorkItemStoreProvider storeProvider, IProjectConfigurationService projectConfigurationService)
        {
            this.storeProvider = storeProvider;
            this.projectConfigurationService = projectConfigurationService;
        }

        public void ChangeState(int workItemId, string state)
        {
            var workItem = GetWorkItem(workItemId);
            // The new state is checked when Save runs, not when the value is set; a state the item
            // cannot move to throws ValidationException from Save.
            workItem.Fields[StateField].Value = state;
            workItem.Save();
        }

        /// <summary>
        /// An empty assignee leaves the item unassigned.
        /// </summary>
        public void ChangeAssignee(int workItemId, string assignee)
        {
            var workItem = GetWorkItem(workItemId);
            workItem.Fields[AssignedToField].Value = assignee;
            workItem.Save();
        }

        public void ChangeAssigneeAndState(int workItemId, string assignee, string state)
        {
            var workItem = GetWorkItem(workItemId);
            // Both fields are set before one Save, so assignee and state change in a single
            // revision; a Save in between would write two.
            workItem.Fields[AssignedToField].Value = assignee;
            workItem.Fields[StateField].Value = state;
            workItem.Save();
        }

        public void ChangeEffort(string project, int workItemId, string value)
        {
            var configuration = projectConfigurationService.GetProjectConfiguration(project);
            SetNumber(workItemId, configuration.EffortField, ParseDouble(value), Resources.InvalidEffort);
        }

        /// <summary>
        /// Returns the area path the item moved to.
        /// </summary>
        public string ChangeArea(string project, int workItemId, int areaId)
        {
            var workItem = GetWorkItem(workItemId);
            var field = workItem.Fields[AreaIdField];
            // IsValid is checked before Save, so an area id the item cannot take fails with a
            // message naming the id rather than a failure from Save.
            field.Value = areaId;
            if (!field.IsValid) throw new InvalidArgumentValueException(string.Format(Resources.AreaUnavailable, areaId));
            workItem.Save();
            // Read after Save, so the returned path is the one the saved item holds.
            return Convert.ToString(workItem[AreaPathField]);
        }

        /// <summary>
        /// Returns the iteration path the item moved to.
        /// </summary>
        public string ChangeIteration(string project, int workItemId, int iterationId)
        {
            var workItem = GetWorkItem(workItemId);
            var field = workItem.Fields[IterationIdField];
            // Same order as ChangeArea: validate the id, save, then read the path back.
            field.Value = iterationId;
            if (!field.IsValid) throw new InvalidArgumentValueException(string.Format(Resources.IterationUnavailable, iterationId));
            workItem.Save();
            return Convert.ToString(workItem[IterationPathField]);
        }

        /// <summary>
        /// Business value is a whole number, so "2.5" throws FormatException.
        /// </summary>
        public void ChangeBusinessValue(string project, int workItemId, string value)
        {
            var configuration = projectConfigurationService.GetProjectConfiguration(project);
            // Empty or whitespace clears the field. Otherwise only an invariant-culture integer is
            // accepted: "1,000" throws FormatException and a value beyond the int range throws
            // OverflowException.
            object number = string.IsNullOrWhiteSpace(value) ? null : (object)int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
            SetNumber(workItemId, configuration.BusinessValueField, number, Resources.InvalidBusinessValue);
        }

        public void ChangeRemainingWork(string project, int workItemId, string hours)
        {
            var configuration = projectConfigurationService.GetProjectConfiguration(project);
            SetNumber(workItemId, configuration.RemainingWorkField, ParseDouble(hours), Resources.InvalidRemainingWork);
        }

        /// <summary>
        /// Empty text clears the field.
        /// </summary>
        private static object ParseDouble(string value)
        {
            // NumberStyles.Float allows a sign, a decimal point and an exponent but no thousands
            // separator, so "1e2" gives 100 and "1,5" throws FormatException. A null result clears
            // the field.
            return string.IsNullOrWhiteSpace(value) ? null : (object)double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private void SetNumber(int workItemId, string fieldName, object value, string invalidMessage)
        {
            var workItem = GetWorkItem(workItemId);
            // A configuration that names no field, or an item type without that field, fails here
            // with a message naming the field and the type, before the Fields indexer is used.
            if (string.IsNullOrEmpty(fieldName) || !workItem.Fields.Contains(fieldName))
                throw new InvalidArgumentValueException(string.Format(Resources.FieldNotInWorkItemType, fieldName, workItem.Type.Name));

            var field = workItem.Fields[fieldName];
            // A value the field cannot take may throw ValidationException on assignment; it is
            // reported with the same message as a rejected value.
            try
            {
                field.Value = value;
            }
            catch (ValidationException)
            {
                throw new InvalidArgumentValueException(invalidMessage);
            }
            // A value that is taken but breaks a field rule leaves the field invalid, and the item
            // is then not saved.
            if (!field.IsValid) throw new InvalidArgumentValueException(invalidMessage);
            workItem.Save();
        }

        private WorkItem GetWorkItem(int workItemId)
        {
            // Every change looks the item up in the store again; this class caches no work item.
            return storeProvider.GetWorkItemStore().GetWorkItem(workItemId);
        }
    }
}
