using System.Collections.Generic;
using Pelvorix.AldaVio.Domain.Services.Configuration.Types;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.FeaturesItems
{
    /// <summary>
    /// The transitions that approve an item, per work item type.
    /// </summary>
    public class ApprovalTransitions : List<Transition>
    {
    }
}
