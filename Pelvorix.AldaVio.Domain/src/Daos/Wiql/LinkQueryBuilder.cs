/*
 * Builds WIQL link queries that select ids from WorkItemLinks, starting from a configuration, a
 * list of source backlog types, an optional target-state map per type, and clause objects whose
 * ToString output is spliced into the WHERE part. The long constructor assembles the standard
 * clause list: iteration, then cloaked state, then area, not-done, team field and
 * unchanged-since-yesterday when each is non-null, then any extras. Both constructors finish in
 * Initialize, which stores the fields that FormatQuery reads. FormatQuery chooses the link-type
 * filter and the query mode from the configured QueryMode, then adds type filters, state filters
 * and rank ordering. CreateQuery wraps the resulting text in a Query against the store.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Services.Configuration;

namespace Pelvorix.AldaVio.Domain.Daos.Wiql
{
    public class LinkQueryBuilder
    {
        public LinkQueryBuilder( AldaVioConfiguration configuration, List<string> sourceBacklogItemTypes, Dictionary<string, List<string>> targetStatesByWorkItemType, params object[] clauses )
        {
            Initialize( configuration, sourceBacklogItemTypes, targetStatesByWorkItemType, clauses );
        }

        public LinkQueryBuilder( IIterationClause iterationClause, IAreaClause areaClause, NotDoneClause notDoneClause,
            UnchangedSinceYesterdayClause unchangedSinceYesterdayClause, TeamFieldClause teamFieldClause,
            AldaVioConfiguration configuration, List<string> sourceBacklogItemTypes, Dictionary<string, List<string>> targetStatesByWorkItemType,
            params object[] clauses )
        {
            // These fields are assigned before Initialize because CreateCloakedStateClause reads
            // this.configuration.
            this.configuration = configuration;
            this.sourceBacklogItemTypes = sourceBacklogItemTypes;
            this.targetStatesByWorkItemType = targetStatesByWorkItemType;

            CloakedStateClause cloakedStateClause = CreateCloakedStateClause();
            // iterationClause is added without a null check, and FormatQuery calls ToString on
            // every clause, so a null iteration clause throws at format time.
            List<object> clausesAux = new List<object> { iterationClause, cloakedStateClause };

            if ( areaClause != null )
                clausesAux.Add( areaClause );
            if ( notDoneClause != null )
                clausesAux.Add( notDoneClause );
            if ( teamFieldClause != null )
                clausesAux.Add( teamFieldClause );
            if ( unchangedSinceYesterdayClause != null )
                clausesAux.Add( unchangedSinceYesterdayClause );
            // Extra clauses are appended after the built-in ones, so their text appears last in
            // the WHERE part.
            if ( clauses != null && clauses.Length > 0 )
                clausesAux.AddRange( clauses );

            Initialize( configuration, sourceBacklogItemTypes, targetStatesByWorkItemType, clausesAux.ToArray() );
        }

        private void Initialize( AldaVioConfiguration configuration, List<string> sourceBacklogItemTypes, Dictionary<string, List<string>> targetStatesByWorkItemType,
            params object[] clauses )
        {
            this.configuration = configuration;
            this.sourceBacklogItemTypes = sourceBacklogItemTypes;
            this.targetStatesByWorkItemType = targetStatesByWorkItemType;
            this.clauses = clauses;
        }

        public Query CreateQuery( WorkItemStore store )
        {
            return new Query( store, FormatQuery( store ) );
        }

        public string FormatQuery( WorkItemStore store )
        {
            StringBuilder builder = new StringBuilder();
            builder.Append( "SELECT [System.Id] FROM WorkItemLinks " );
            // Tree mode follows only parent-to-child hierarchy links, which the recursive mode
            // below needs.
            if ( configuration.Features.Querying.Mode == QueryMode.Tree )
                builder.Append( "WHERE [System.Links.LinkType] = 'System.LinkTypes.Hierarchy-Forward' " );
            // DirectLinks mode lists every forward link end whose type has tree or dependency
            // topology, each quoted by its immutable name and joined with commas.
            if ( configuration.Features.Querying.Mode == QueryMode.DirectLinks )
                builder.AppendFormat( "WHERE [System.Links.LinkType] in ({0}) ",
                    string.Join( ",",
                    store.WorkItemLinkTypes.LinkTypeEnds.Where( end => ( end.IsForwardLink &&
                        ( end.LinkType.LinkTopology == WorkItemLinkType.Topology.Tree || end.LinkType.LinkTopology == WorkItemLinkType.Topology.Dependency ) ) )
                        .Select( ( WorkItemLinkTypeEnd end ) => "'" + end.ImmutableName + "'" ).ToArray() ) );
            // Each clause's text is appended directly after the WHERE condition, so it must begin
            // with its own AND. The shown clauses do this, and an empty string adds nothing.
            foreach ( object clause in clauses )
                builder.Append( clause.ToString() );
            builder.AppendFormat( "AND {0} ", AddVisibleWorkItemTypes( "Source", sourceBacklogItemTypes ) );
            // Without a state map, targets are limited to the same types as sources. Otherwise
            // only map keys that are also source types are kept; for example, sources Bug and
            // Story with keys Story and Task give Target IN ('Story').
            if ( targetStatesByWorkItemType == null )
                builder.AppendFormat( "AND {0} ", AddVisibleWorkItemTypes( "Target", sourceBacklogItemTypes ) );
            else
                builder.AppendFormat( "AND {0} ", AddVisibleWorkItemTypes( "Target", targetStatesByWorkItemType.Keys.Intersect( this.sourceBacklogItemTypes ) ) );
            // The state filter uses every key in the map, not only the intersected ones, with the
            // conditions joined by OR inside one pair of parentheses.
            if ( targetStatesByWorkItemType != null )
                builder.AppendFormat( " AND ({0}) ", AddVisibleStatesByWorkItemType( "Target", targetStatesByWorkItemType ) );
            // GetRankField returns either "" or "[Ref]," with a trailing comma. A reference name R
            // gives "ORDER BY [R], [System.Id] DESC", where DESC applies only to the id.
            builder.AppendFormat( "ORDER BY {0} [System.Id] DESC ", GetRankField() );
            if ( configuration.Features.Querying.Mode == QueryMode.Tree )
                builder.Append( "mode(Recursive) " );
            if ( configuration.Features.Querying.Mode == QueryMode.DirectLinks )
                builder.Append( "mode(maycontain) " );

            return builder.ToString();
        }

        private string GetRankField()
        {
            // An invalid or empty rank field drops rank ordering entirely, so results are sorted
            // by id alone.
            if ( configuration.Features.RankField.IsNotValid || configuration.Features.RankField.IsEmpty )
            {
                return "";
            }

            StringBuilder rankOrdering = new StringBuilder();
            return rankOrdering.AppendFormat( "[{0}],", configuration.Features.RankField.ReferenceName ).ToString();
        }

        /// <summary>
        /// For example, prefix Source with types Bug and Story gives [Source].[System.WorkItemType]
        /// IN ('Bug','Story').
        /// </summary>
        private static string AddVisibleWorkItemTypes( string prefix, IEnumerable<string> backlogItemTypes )
        {
            return string.Format( "[{0}].[System.WorkItemType] IN ({1}) ", prefix, string.Join( ",", backlogItemTypes.Select( b => "'" + Escape( b ) + "'" ) ) );
        }

        private static string AddVisibleStatesByWorkItemType( string prefix, Dictionary<string, List<string>> statesPerWorkItemType )
        {
            return string.Join(" OR ", statesPerWorkItemType.Select(kvp => string.Format("([{0}].[System.WorkItemType] = '{1}' AND [{0}].[System.State] IN ({2}))", prefix, Escape(kvp.Key), string.Join(",", kvp.Value.Select(s => "'" + Escape(s) + "'")))));
        }

        /// <summary>
        /// Doubles single quotes so a value cannot end the WIQL string literal. A null value stays
        /// null, and concatenating it produces the empty literal ''.
        /// </summary>
        private static string Escape( string value )
        {
            return value == null ? null : value.Replace( "'", "''" );
        }

        private CloakedStateClause CreateCloakedStateClause()
        {
            CloakedStateClause cloakedStateClause = new CloakedStateClause();
            // With no configuration, Value keeps the default from CloakedStateClause's
            // constructor.
            if ( configuration != null )
                cloakedStateClause.Value = configuration.Features.CloakedState.Value;
            return cloakedStateClause;
        }

        private AldaVioConfiguration configuration;
        private List<string> sourceBacklogItemTypes;
        private Dictionary<string, List<string>> targetStatesByWorkItemType;
        private object[] clauses;
    }
}
