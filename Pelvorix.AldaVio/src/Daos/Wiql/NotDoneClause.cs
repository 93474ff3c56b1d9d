/*
 * Produces a WIQL fragment that drops link rows whose source or target is in one of the states
 * listed for its type. Each ColumnStates entry names a backlog type and its states. An item passes
 * an entry if its type is not among any listed type, or if it has that entry's type and its state
 * is not listed. The per-entry conditions are ORed, separately for Source and for Target.
 */
using System;
using System.Linq;
using System.Text;
using Pelvorix.AldaVio.Services.Configuration.ColumnsItems;

namespace Pelvorix.AldaVio.Daos.Wiql
{
    public class NotDoneClause
    {
        private readonly ColumnStates columnStates;

        public NotDoneClause(ColumnStates columnStates)
        {
            this.columnStates = columnStates;
        }

        public override string ToString()
        {
            // With no entries there is nothing to exclude, so no filter is added.
            if (this.columnStates.Count == 0)
            {
                return string.Empty;
            }

            var types = String.Join(",", this.columnStates.Select(cs => "'" + EscapeLiteral(cs.BacklogItemType) + "'").ToArray());

            // {0} is Source or Target, {1} the entry's type, {2} its quoted states and {3} all
            // listed types. An entry Bug with state Done gives ([Source].[System.WorkItemType] NOT
            // IN ('Bug') OR ([Source].[System.WorkItemType] = 'Bug' AND [Source].[System.State]
            // NOT IN ('Done'))).
            const string clauseFormat = " ([{0}].[System.WorkItemType] NOT IN (" + "{3}" + ") OR ([{0}].[System.WorkItemType] = '{1}' AND [{0}].[System.State] NOT IN ({2}))) ";

            var sb = new StringBuilder();
            sb.Append(" AND " + "(");
            sb.Append(String.Join(" OR ", this.columnStates.ConvertAll(cs => String.Format(clauseFormat, "Source", EscapeLiteral(cs.BacklogItemType), string.Join(",", cs.States.ConvertAll(s => "'" + EscapeLiteral(s) + "'").ToArray()), types)).ToArray()));
            sb.Append(") ");
            sb.Append(" AND (");
            sb.Append(String.Join(" OR ", this.columnStates.ConvertAll(cs => String.Format(clauseFormat, "Target", EscapeLiteral(cs.BacklogItemType), string.Join(",", cs.States.ConvertAll(s => "'" + EscapeLiteral(s) + "'").ToArray()), types)).ToArray()));
            sb.Append(") ");
            return sb.ToString();
        }

        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
