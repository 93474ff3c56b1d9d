using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Services.Configuration.Types;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.FeaturesItems
{
    /// <summary>
    /// The transitions that approve an item, per work item type.
    /// </summary>
    public class ApprovalTransitions : List<Transition>
    {
        /// <summary>
        /// Whether a transition of the item's type leaves the item's state.
        /// </summary>
        public bool CanBeApproved(IBacklogItem backlogItem)
        {
            return this.Any(transition => transition.IsAllowedFor(backlogItem));
        }
    }
}
