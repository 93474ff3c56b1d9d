/*
 * One history element: the fields it requires, whether it includes children, and how it adds field
 * histories to the collected information.
 */
namespace Pelvorix.AldaVio.Core.Daily.History
{
    using System.Collections.Generic;
    using Daily.Configuration;

    public interface IHistoricElement
    {
        bool IncludeChildren();
        IEnumerable<string> GetRequiredFields();
        void AddElementTo(HistoricInformation info, IList<FieldHistory> histories, DailyConfiguration dailyConfiguration);
    }
}
