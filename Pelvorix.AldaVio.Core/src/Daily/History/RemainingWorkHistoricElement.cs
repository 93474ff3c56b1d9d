using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Core.Daily.Configuration;
using Pelvorix.AldaVio.Domain.Services.Configuration;

namespace Pelvorix.AldaVio.Core.Daily.History
{
    /// <summary>
    /// The changes of the remaining work of the item and its children; the field is the current
    /// project's remaining-work field.
    /// </summary>
    public class RemainingWorkHistoricElement : IHistoricElement
    {
        private readonly IConfigurationEngine configurationEngine;

        public RemainingWorkHistoricElement(IConfigurationEngine configurationEngine)
        {
            this.configurationEngine = configurationEngine;
        }

        public bool IncludeChildren()
        {
            // Children are included, so task estimates show in the requirement's history.
            return true;
        }

        public IEnumerable<string> GetRequiredFields()
        {
            // Read from the engine on each call; both methods must name the same field, or
            // AddElementTo finds nothing.
            return new[] { configurationEngine.GetWorkRemainingField() };
        }

        public void AddElementTo(HistoricInformation info, IList<FieldHistory> histories, DailyConfiguration dailyConfiguration)
        {
            var field = configurationEngine.GetWorkRemainingField();
            // Oldest first, with the item's and its children's changes mixed in one list.
            info.RemainingWorkChanges.AddRange(histories.Where(h => h.Field == field).OrderBy(h => h.ChangedDate));
        }
    }
}
