/*
 * Builds a WIQL query over WorkItemLinks that returns the IDs of linked work items. The template
 * configuration decides the link condition and the mode. Tree mode follows only hierarchy-forward
 * links recursively; otherwise it allows every forward end of tree or dependency link types, using
 * mode(maycontain). Filter clause objects are appended through their ToString output in the order
 * given. Then source and target are limited to the backlog item types, and results are ordered by
 * the optional rank field and then by descending ID. Everything is captured at construction and
 * read only when CreateQuery runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Services.Configuration;

namespace Pelvorix.AldaVio.Daos.Wiql
{
    public class LinkQueryBuilder
    {
        TemplateConfiguration configuration;
        List<string> backlogItemTypes;
        object[] clauses;

        public LinkQueryBuilder(TemplateConfiguration configuration, List<string> backlogItemTypes, params object[] clauses)
        {
            Initialize(configuration, backlogItemTypes, clauses);
        }

        public LinkQueryBuilder(IIterationClause iterationClause, IAreaClause areaClause, NotDoneClause notDoneClause, SourceWorkItemsClause sourceWorkItemsClause, TemplateConfiguration configuration, List<string> backlogItemTypes)
        {
            this.configuration = configuration;
            this.backlogItemTypes = backlogItemTypes;
            // The fields must be set before this call because CreateCloakedStateClause reads the
            // configuration field; Initialize sets them again afterwards with the same values.
            var cloakedStateClause = CreateCloakedStateClause();
            // The iteration and cloaked-state clauses always come first; the area, not-done and
            // source clauses follow only when they are non-null.
            var filters = new List<object> { iterationClause, cloakedStateClause };
            if (areaClause != null)
            {
                filters.Add(areaClause);
            }
            if (notDoneClause != null)
                filters.Add(notDoneClause);
            if (sourceWorkItemsClause != null)
                filters.Add(sourceWorkItemsClause);
            Initialize(configuration, backlogItemTypes, filters.ToArray());
        }

        void Initialize(TemplateConfiguration configuration, List<string> backlogItemTypes, params object[] clauses)
        {
            this.configuration = configuration;
            this.backlogItemTypes = backlogItemTypes;
            this.clauses = clauses;
        }

        /// <summary>
        /// The store is both the query target and, outside tree mode, the source of the link type
        /// definitions.
        /// </summary>
        public Query CreateQuery(WorkItemStore store)
        {
            return new Query(store, FormatQuery(store));
        }

        string FormatQuery(WorkItemStore store)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT [System.Id] FROM WorkItemLinks ");

            if (configuration.Features.Querying.Mode == QueryMode.Tree)
            {
                sb.Append("WHERE [System.Links.LinkType] = 'System.LinkTypes.Hierarchy-Forward' ");
            }
            else
            {
                // Quotes each matching forward end's immutable name, so two matching ends A and B
                // give in ('A','B').
                var linkTypes = store.WorkItemLinkTypes.LinkTypeEnds
                    .Where(end => end.IsForwardLink && (end.LinkType.LinkTopology == WorkItemLinkType.Topology.Tree || end.LinkType.LinkTopology == WorkItemLinkType.Topology.Dependency))
                    .Select(end => "'" + end.ImmutableName + "'")
                    .ToArray();
                sb.AppendFormat("WHERE [System.Links.LinkType] in ({0}) ", string.Join(",", linkTypes));
            }

            // Nothing is inserted between clauses, so each clause must render its own leading AND
            // and spacing, as EffortFieldClause and NotDoneClause do.
            foreach (var clause in clauses)
            {
                sb.Append(clause.ToString());
            }

            sb.AppendFormat("{0} ", AddVisibleWorkItemTypes("Source"));
            sb.AppendFormat("{0} ", AddVisibleWorkItemTypes("Target"));

            // With rank field R this gives ORDER BY [R], [System.Id] DESC; without one it falls
            // back to ordering by ID only. DESC applies only to the ID.
            sb.AppendFormat("ORDER BY {0} [System.Id] DESC ", GetRankField());

            if (configuration.Features.Querying.Mode == QueryMode.Tree)
                sb.Append("mode(Recursive) ");
            else
                sb.Append("mode(maycontain) ");
            return sb.ToString();
        }

        string GetRankField()
        {
            // Returns an empty string when the rank field is invalid or unset; otherwise it
            // returns the bracketed name with a trailing comma, ready to precede the ID.
            if (configuration.Features.RankField.IsNotValid || configuration.Features.RankField.IsEmpty)
            {
                return "";
            }
            StringBuilder rankClause = new StringBuilder();
            return rankClause.AppendFormat("[{0}],", configuration.Features.RankField.ReferenceName).ToString();
        }

        /// <summary>
        /// Builds an OR group over the backlog item types for one link end. For example, prefix
        /// Source and types Bug and Task give AND ( [Source].[System.WorkItemType] = 'Bug' OR
        /// [Source].[System.WorkItemType] = 'Task' ). With no types it returns empty, so that end
        /// is not limited by type.
        /// </summary>
        string AddVisibleWorkItemTypes(string prefix)
        {
            if (backlogItemTypes.Count == 0) return string.Empty;

            var builder = new StringBuilder();
            builder.Append("AND (");
            for (int n = 0; n < backlogItemTypes.Count; n++)
            {
                string wit = EscapeLiteral(backlogItemTypes[n]);
                // The last type closes the parenthesis instead of adding another OR.
                if (n == backlogItemTypes.Count - 1)
                    builder.AppendFormat(" [{0}].[System.WorkItemType] = '{1}' ) ", prefix, wit);
                else
                    builder.AppendFormat(" [{0}].[System.WorkItemType] = '{1}' OR ", prefix, wit);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Doubles single quotes so a value stays inside its WIQL string literal, for example it's
        /// becomes it''s.
        /// </summary>
        static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private  CloakedStateClause CreateCloakedStateClause()
        {
            var cloaskedStateClause = new CloakedStateClause();
            // Without a configuration the clause keeps its default Value.
            if (configuration != null)
            {
                cloaskedStateClause.Value = configuration.Features.CloakedState.Value;
            }
            return cloaskedStateClause;
        }

    }
}
