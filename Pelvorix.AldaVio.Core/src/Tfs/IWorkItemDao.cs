/*
 * Gets, creates and parent-links work items, and applies a batch of changes, returning ChangeError
 * entries.
 */
namespace Pelvorix.AldaVio.Core.Tfs
{
    using System.Collections.Generic;
    using Tfs.Adapter;

    public interface IWorkItemDao
    {
        IWorkItem Get(int id);

        IEnumerable<ChangeError> ApplyChanges(IEnumerable<IWorkItemChange> changeList);

        IWorkItem CreateWorkItem(CreateWorkItemCommand command);

        void LinkParent(int parentId, int childId);
    }
}
