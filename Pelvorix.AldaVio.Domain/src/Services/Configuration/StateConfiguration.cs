using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Domain.Services.Configuration.Types;

namespace Pelvorix.AldaVio.Domain.Services.Configuration
{
    /// <summary>
    /// The colour of each workflow state, per work item type.
    /// </summary>
    public class StateConfiguration : List<StateColors>
    {
        /// <summary>
        /// A type with no entry gives null.
        /// </summary>
        public StateColors FindByType(string workItemType)
        {
            return this.FirstOrDefault(stateColors => stateColors.WorkItemType == workItemType);
        }
    }
}
