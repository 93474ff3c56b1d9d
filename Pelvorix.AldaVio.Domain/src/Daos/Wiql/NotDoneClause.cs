/*
 * Emits a WIQL fragment that drops links whose source or target sits in a listed state for its
 * backlog type, and passes every unlisted type through.
 */
using System;
using System.Linq;
using Pelvorix.AldaVio.Domain.Services.Configuration.ColumnsItems;

namespace Pelvorix.AldaVio.Domain.Daos.Wiql
{
    public class NotDoneClause
    {
        public NotDoneClause(ColumnStates columnStates)
        {
            this.columnStates = columnStates;
        }

        public override string ToString()
        {
            // Empty ColumnStates returns nothing, which avoids emitting an empty NOT IN ().
            if ( columnStates.Count == 0 )
                return string.Empty;

            string excludedBacklogItemTypes = string.Join(",", columnStates.Select( ( WorkItemTypeState cs ) => "'" + Escape( cs.BacklogItemType ) + "'" ).ToArray());
            // Each entry reads as "type is not any listed type, OR it is this type and its state
            // is outside this entry's list". For example, Bug with Done and Story with Closed
            // keeps a Closed Bug but drops a Done Bug. If a type appears twice, being outside
            // either of its lists is enough.
            string clauseFormat = " ([{0}].[System.WorkItemType] NOT IN (" + excludedBacklogItemTypes + ") OR ([{0}].[System.WorkItemType] = '{1}' AND [{0}].[System.State] NOT IN ({2}))) ";
            // The same OR group is built once for Source and once for Target and joined with AND,
            // so both ends must pass.
            return " AND (" + String.Join( " OR ", columnStates.ConvertAll( cs => String.Format( clauseFormat, "Source", Escape( cs.BacklogItemType ), String.Join( ",", cs.States.ConvertAll( s => "'" + Escape( s ) + "'" ).ToArray() ) ) ).ToArray() ) +
                ")  " +
                "AND (" + String.Join( " OR ", columnStates.ConvertAll( cs => String.Format( clauseFormat, "Target", Escape( cs.BacklogItemType ), String.Join( ",", cs.States.ConvertAll( s => "'" + Escape( s ) + "'" ).ToArray() ) ) ).ToArray() ) +
                ") ";
        }

        private static string Escape( string value )
        {
            return value == null ? null : value.Replace( "'", "''" );
        }

        private readonly ColumnStates columnStates;
    }
}
