using System.Collections.Generic;
using Pelvorix.AldaVio.Core.Tfs.Adapter;

namespace Pelvorix.AldaVio.Core.ConfigurableBoards.Model
{
    /// <summary>
    /// The limits a board configuration is validated against, per card type: the states a column
    /// may hold and the fields a card may show. Column widths are in pixels.
    /// </summary>
    public class BoardConfigurationValidationParameters
    {
        public BoardConfigurationValidationParameters()
        {
            MinColumnWidth = 100;
            MaxColumnWidth = 400;
            AllowedStates = new Dictionary<string, IList<string>>();
            ConfigurableFields = new Dictionary<string, IEnumerable<WorkItemFieldDefinition>>();
        }

        public int MinColumnWidth { get; set; }
        public int MaxColumnWidth { get; set; }
        public IDictionary<string, IList<string>> AllowedStates { get; set; }
        public IDictionary<string, IEnumerable<WorkItemFieldDefinition>> ConfigurableFields { get; set; }
    }
}
