using System;
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Core.ConfigurableBoards.Model
{
    /// <summary>
    /// The layout of one board: the card types it shows and its columns. Id is the board id.
    /// </summary>
    public class BoardConfiguration
    {
        public BoardConfiguration()
        {
            Cards = new List<BoardConfigurationCard>();
            Columns = new List<BoardConfigurationColumn>();
        }

        public Guid Id { get; set; }
        public List<BoardConfigurationCard> Cards { get; set; }
        public List<BoardConfigurationColumn> Columns { get; set; }
    }
}
