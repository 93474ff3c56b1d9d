using System;
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Domain.Projects;

namespace Pelvorix.AldaVio.Domain.Models
{
    /// <summary>
    /// A work item as the boards show it: its fields, its place in the hierarchy and what its
    /// project's configuration says about it.
    /// </summary>
    public class BacklogItem : IBacklogItem
    {
        public BacklogItem(IProject project, BacklogItemType backlogItemType)
        {
            Project = project;
            BacklogItemType = backlogItemType;
            Fields = new Dictionary<string, BacklogItemField>();
            AllowedStates = new List<string>();
        }

        public Dictionary<string, BacklogItemField> Fields { get; private set; }

        public IProject Project { get; private set; }

        public BacklogItemType BacklogItemType { get; private set; }

        public int IterationId { get; set; }

        public int AreaId { get; set; }

        public int Id { get; set; }

        public DateTime ChangedDate { get; set; }

        public string State { get; set; }

        public bool IsAssigned
        {
            // Null and empty both count as unassigned.
            get { return !string.IsNullOrEmpty(AssignedTo); }
        }

        public int ParentId { get; set; }

        public bool IsChild
        {
            get { return ParentId != 0; }
        }

        public long? Rank { get; set; }

        public List<string> AllowedStates { get; private set; }

        public bool HasChildren { get; set; }

        public string AssignedTo { get; set; }

        public bool IsNotDone { get; set; }

        public bool IsInProgress { get; set; }

        public string ColumnType { get; set; }

        /// <summary>
        /// Whether the item sits in the column of that type (one column type or a comma separated
        /// list of them).
        /// </summary>
        public bool IsIn(string type)
        {
            return type != null && ColumnType != null && type.Split(',').Any(t => string.Equals(t.Trim(), ColumnType, StringComparison.OrdinalIgnoreCase));
        }

        public bool Rankable { get; set; }

        public string Title { get; set; }

        public string AssignedToField { get; set; }

        public string BlockedField { get; set; }

        public string BlockedValue { get; set; }

        public string RankField { get; set; }

        public string FastTrackStateField { get; set; }

        public bool FastTrackEnabled { get; set; }

        public string FastTrackState
        {
            // This is read from Fields, so it is the state without the expedite mark. It is null
            // when the field is unset or missing.
            get { return ValueOf(FastTrackStateField); }
        }

        public bool IsBlocked()
        {
            // With no blocked field an item is never blocked. The value is compared ignoring case,
            // so "yes" also counts.
            return !string.IsNullOrEmpty(BlockedField) && string.Equals(ValueOf(BlockedField), BlockedValue, StringComparison.OrdinalIgnoreCase);
        }

        public bool TeamFieldEnabled { get; set; }

        public string TeamFieldReferenceName { get; set; }

        public string TeamField { get; set; }

        public bool IsExpedite { get; set; }

        private string ValueOf(string field)
        {
            BacklogItemField value;
            // A blank field name, a missing entry or a null value all give null.
            return !string.IsNullOrEmpty(field) && Fields.TryGetValue(field, out value) && value.Value != null ? Convert.ToString(value.Value) : null;
        }
    }
}
