/*
 * A link between two work items, given by source and target id.
 */
namespace Pelvorix.AldaVio.Core.Tfs
{
    public interface IWorkItemLink
    {
        int SourceId { get; }
        int TargetId { get; }
    }
}
