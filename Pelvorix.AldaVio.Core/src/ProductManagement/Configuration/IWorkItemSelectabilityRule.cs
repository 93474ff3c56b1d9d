/*
 * Decides whether a work item type definition is selectable and supplies a text reason for the
 * same definition.
 */
namespace Pelvorix.AldaVio.Core.ProductManagement.Configuration
{
    using Pelvorix.AldaVio.Core.Tfs;

    public interface IWorkItemSelectabilityRule
    {
        bool IsSelectable(IWorkItemTypeDefinition typeDefinition);
        string UnSelectableReason(IWorkItemTypeDefinition typeDefinition);
    }
}
