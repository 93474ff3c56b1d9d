using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvorix.AldaVio.Core.Configuration
{
    /// <summary>
    /// What the core needs to know of one project: the fields and work item types it is configured
    /// with, the hidden state, and which states count as done for each type.
    /// </summary>
    public class ProjectConfiguration : IDoneStateEvaluator
    {
        public ProjectConfiguration()
        {
            FeatureChildWorkItems = new string[0];
            DoneStates = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        }

        public string ProjectName { get; set; }

        public Guid ProjectGuid { get; set; }

        public string RankingField { get; set; }

        /// <summary>
        /// Items in this state are left out of every query.
        /// </summary>
        public string HiddenState { get; set; }

        public string FeatureWorkItemType { get; set; }

        public string InitiativeWorkItemType { get; set; }

        public string[] FeatureChildWorkItems { get; set; }

        public string FeatureStartDateField { get; set; }

        public string FeatureEndDateField { get; set; }

        public string EffortField { get; set; }

        public string BusinessValueField { get; set; }

        public string RemainingWorkField { get; set; }

        /// <summary>
        /// The field in which a board card keeps the id of its column.
        /// </summary>
        public string BoardColumnMappingField { get; set; }

        /// <summary>
        /// The done states of each work item type.
        /// </summary>
        public Dictionary<string, List<string>> DoneStates { get; set; }

        public bool IsDone(string workItemType, string state)
        {
            List<string> states;
            return workItemType != null && DoneStates.TryGetValue(workItemType, out states)
                && states.Contains(state, StringComparer.OrdinalIgnoreCase);
        }

        public bool IsFeatureWorkItemTypeConfigured()
        {
            return !string.IsNullOrWhiteSpace(FeatureWorkItemType);
        }
    }
}
