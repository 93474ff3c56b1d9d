using System.Collections.Generic;

namespace Pelvorix.AldaVio.Domain.Models
{
    /// <summary>
    /// A value of the team field that items can be moved to.
    /// </summary>
    public class TeamField
    {
        public string Value { get; set; }

        /// <summary>
        /// Gives the items this team field value.
        /// </summary>
        public void Assign(IEnumerable<IBacklogItem> backlogItems)
        {
            foreach (var backlogItem in backlogItems)
                backlogItem.TeamField = Value;
        }
    }
}
