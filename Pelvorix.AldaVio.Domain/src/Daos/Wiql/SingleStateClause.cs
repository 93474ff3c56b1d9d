/*
 * Pins both link ends to one state with quotes doubled, and emits nothing for a null or empty
 * state.
 */
using System;

namespace Pelvorix.AldaVio.Domain.Daos.Wiql
{
    public class SingleStateClause
    {
        public SingleStateClause( string state )
        {
            this.state = state;
        }

        public override string ToString()
        {
            return String.IsNullOrEmpty( state ) ? String.Empty : String.Format( " AND [Source].[System.State] = '{0}' AND [Target].[System.State] = '{0}' ", state.Replace( "'", "''" ) );
        }

        private readonly string state;
    }
}
