/*
 * Two plain settings holders. One names a statistic property and says whether effort and business
 * value are shown; the other holds four flags choosing which initiative statistics to load.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels
{
    public class StatisticConfigurationViewModel
    {
        public string PropertyName { get; set; }

        public bool ShowEffort { get; set; }

        public bool ShowBusinessValue { get; set; }
    }

    public class InitiativeConfiguration
    {
        public bool LoadStatistics { get; set; }

        public bool LoadOverallStatistics { get; set; }

        public bool LoadEffortStatistics { get; set; }

        public bool LoadBusinessValueStatistics { get; set; }        
    }
}
