using System.Collections.Generic;
using System.Linq;

namespace Pelvorix.AldaVio.Domain.Models
{
    /// <summary>
    /// A custom board and its columns.
    /// </summary>
    public class FastTrackBoard
    {
        public FastTrackBoard()
        {
            Columns = new List<FastTrackColumn>();
        }

        public string Id { get; set; }

        public string Name { get; set; }

        public List<FastTrackColumn> Columns { get; set; }

        /// <summary>
        /// The column of that name; null when the board has none.
        /// </summary>
        public FastTrackColumn FindColumn(string name)
        {
            return Columns.FirstOrDefault(c => c.Name == name);
        }
    }
}
