using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Domain.Services.Configuration.Types;

namespace Pelvorix.AldaVio.Domain.Services.Configuration
{
    /// <summary>
    /// The work item types the boards show, in the order the configuration lists them.
    /// </summary>
    public class VisibleWorkItemTypes : List<VisibleWorkItemType>
    {
        /// <summary>
        /// Exact, case-sensitive match on the name; a type that is not listed gives null.
        /// </summary>
        public VisibleWorkItemType GetWorkItemType(string workItemType)
        {
            return this.FirstOrDefault(visibleWorkItemType => visibleWorkItemType.Name == workItemType);
        }
    }
}
