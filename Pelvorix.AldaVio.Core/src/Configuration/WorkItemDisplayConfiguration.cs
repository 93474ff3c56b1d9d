using System.Collections.Generic;
using System.Linq;

namespace Pelvorix.AldaVio.Core.Configuration
{
    /// <summary>
    /// How the cards of one work item type are shown.
    /// </summary>
    public class WorkItemDisplayConfiguration
    {
        public string WorkItemType { get; set; }

        public string Color { get; set; }

        /// <summary>
        /// The configurations of the given types, in their order; a type without one is skipped.
        /// </summary>
        public static IList<WorkItemDisplayConfiguration> BuildDisplayList(IEnumerable<string> workItemTypes, Dictionary<string, WorkItemDisplayConfiguration> configurations)
        {
            return workItemTypes.Where(configurations.ContainsKey).Select(type => configurations[type]).ToList();
        }
    }
}
