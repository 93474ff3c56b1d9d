using System;
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Core.ConfigurableBoards.Model
{
    /// <summary>
    /// One board column; States maps each work item type to the states whose cards it shows.
    /// </summary>
    public class BoardConfigurationColumn
    {
        public BoardConfigurationColumn()
        {
            States = new Dictionary<string, List<string>>();
        }

        public Guid Id { get; set; }
        public string Title { get; set; }
        public int Width { get; set; }
        public Dictionary<string, List<string>> States { get; set; }
    }
}
