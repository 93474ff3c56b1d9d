using System.Collections.Generic;
using System.Linq;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.ColumnsItems
{
    /// <summary>
    /// The columns in board order; the last one holds the done states.
    /// </summary>
    public class Columns : List<Column>
    {
        public Columns()
        {
        }

        public Columns(IEnumerable<Column> columns)
            : base(columns)
        {
        }

        public Column DoneColumn
        {
            get { return this.LastOrDefault(); }
        }
    }
}
