/*
 * Selectability rule with no restrictions: IsSelectable returns true for any work item type, and
 * UnSelectableReason returns null.
 */
using Pelvorix.AldaVio.Core.Tfs;

namespace Pelvorix.AldaVio.Core.ProductManagement.Configuration
{
    public class NoRestrictionWorkItemSelectabilityRule : IWorkItemSelectabilityRule
    {
        public bool IsSelectable(IWorkItemTypeDefinition typeDefinition)
        {
            return true;
        }

        public string UnSelectableReason(IWorkItemTypeDefinition typeDefinition)
        {
            return null;
        }
    }
}
