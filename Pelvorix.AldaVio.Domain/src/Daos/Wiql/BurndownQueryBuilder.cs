using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Pelvorix.AldaVio.Domain.Daos.Wiql
{
    /// <summary>
    /// Builds the flat WIQL query of the work items under an iteration and an area, of the given
    /// types and not in the cloaked state. Team iteration and area ids narrow it when given, as do
    /// the allowed states by type and the team field value. The work field is selected with the
    /// item's type and state.
    /// </summary>
    public class BurndownQueryBuilder
    {
        public BurndownQueryBuilder(string iterationPath, string areaPath, string workField, List<string> workItemTypes, string cloakedState,
            IEnumerable<int> iterationIds, IEnumerable<int> areaIds)
            : this(iterationPath, areaPath, workField, workItemTypes, cloakedState, iterationIds, areaIds, null, null, null)
        {
        }

        /// <summary>
        /// A null statesByWorkItemType leaves the states free; an empty team field or reference
        /// name adds no team filter.
        /// </summary>
        public BurndownQueryBuilder(string iterationPath, string areaPath, string workField, List<string> workItemTypes, string cloakedState,
            IEnumerable<int> iterationIds, IEnumerable<int> areaIds, Dictionary<string, List<string>> statesByWorkItemType,
            string teamFieldReferenceName, string teamField)
        {
            this.iterationPath = iterationPath;
            this.areaPath = areaPath;
            this.workField = workField;
            this.workItemTypes = workItemTypes;
            this.cloakedState = cloakedState;
            this.iterationIds = iterationIds;
            this.areaIds = areaIds;
            this.statesByWorkItemType = statesByWorkItemType;
            this.teamFieldReferenceName = teamFieldReferenceName;
            this.teamField = teamField;
        }

        public Query CreateQuery(WorkItemStore store)
        {
            return new Query(store, FormatQuery(null));
        }

        /// <summary>
        /// With a date the query reads the items as they were at that moment (ASOF).
        /// </summary>
        public string FormatQuery(DateTime? asOf)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("SELECT [System.Id], [System.WorkItemType], [System.State]");
            if (!string.IsNullOrEmpty(workField))
                builder.AppendFormat(", [{0}]", workField);
            builder.Append(" FROM WorkItems ");
            builder.AppendFormat("WHERE [System.IterationPath] UNDER '{0}' ", Escape(iterationPath));
            builder.AppendFormat("AND [System.AreaPath] UNDER '{0}' ", Escape(areaPath));
            builder.AppendFormat("AND [System.WorkItemType] IN ({0}) ", JoinValues(workItemTypes));
            if (!string.IsNullOrEmpty(cloakedState))
                builder.AppendFormat("AND [System.State] <> '{0}' ", Escape(cloakedState));
            if (iterationIds.Any())
                builder.AppendFormat("AND [System.IterationId] IN ({0}) ", JoinIds(iterationIds));
            if (areaIds.Any())
                builder.AppendFormat("AND [System.AreaId] IN ({0}) ", JoinIds(areaIds));
            // Each type is joined with its own states using OR, which also leaves out the types
            // that have no entry.
            if (statesByWorkItemType != null)
                builder.AppendFormat("AND ({0}) ", string.Join(" OR ", statesByWorkItemType.Select(kvp =>
                    string.Format("([System.WorkItemType] = '{0}' AND [System.State] IN ({1}))", Escape(kvp.Key), JoinValues(kvp.Value)))));
            if (!string.IsNullOrEmpty(teamFieldReferenceName) && !string.IsNullOrEmpty(teamField))
                builder.AppendFormat("AND [{0}] = '{1}' ", teamFieldReferenceName, Escape(teamField));
            builder.Append("ORDER BY [System.Id] ");
            if (asOf.HasValue)
                builder.AppendFormat("ASOF '{0}' ", asOf.Value.ToString("s", CultureInfo.InvariantCulture));

            return builder.ToString();
        }

        private static string JoinValues(IEnumerable<string> values)
        {
            return string.Join(",", values.Select(v => "'" + Escape(v) + "'"));
        }

        private static string JoinIds(IEnumerable<int> ids)
        {
            return string.Join(",", ids.Select(id => id.ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Doubles single quotes so a value cannot close its WIQL string literal.
        /// </summary>
        private static string Escape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private readonly string iterationPath;
        private readonly string areaPath;
        private readonly string workField;
        private readonly List<string> workItemTypes;
        private readonly string cloakedState;
        private readonly IEnumerable<int> iterationIds;
        private readonly IEnumerable<int> areaIds;
        private readonly Dictionary<string, List<string>> statesByWorkItemType;
        private readonly string teamFieldReferenceName;
        private readonly string teamField;
    }
}
