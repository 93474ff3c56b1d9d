using System.Collections.Generic;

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
    }
}
