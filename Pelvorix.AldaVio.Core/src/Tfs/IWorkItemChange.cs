/*
 * A change tied to a work item Id, applied to a given subject.
 */
namespace Pelvorix.AldaVio.Core.Tfs
{
    public interface IWorkItemChange
    {
        int Id { get; }
        void ApplyChange(IWorkItem subject);
    }
}
