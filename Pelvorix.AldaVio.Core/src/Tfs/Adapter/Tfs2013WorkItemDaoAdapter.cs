using System;
using System.Collections.Generic;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Core.Tfs;

namespace Pelvorix.AldaVio.Core.Tfs.Adapter
{
    /// <summary>
    /// Reads, changes, creates and links work items in the store the provider hands out.
    /// </summary>
    public class Tfs2013WorkItemDaoAdapter : IWorkItemDao
    {
        private const string HierarchyLinkType = "System.LinkTypes.Hierarchy";

        private readonly IWorkItemStoreProvider storeProvider;

        public Tfs2013WorkItemDaoAdapter(IWorkItemStoreProvider storeProvider)
        {
            this.storeProvider = storeProvider;
        }

        public IWorkItem Get(int id)
        {
            return new Tfs2013WorkItemAdapter(GetStore().GetWorkItem(id));
        }

        /// <summary>
        /// Each change loads its item afresh, applies itself and saves it; the changes are applied
        /// at once, before this returns.
        /// </summary>
        public IEnumerable<ChangeError> ApplyChanges(IEnumerable<IWorkItemChange> changeList)
        {
            var errors = new List<ChangeError>();
            var store = GetStore();

            foreach (var change in changeList)
            {
                try
                {
                    var item = store.GetWorkItem(change.Id);
                    change.ApplyChange(new Tfs2013WorkItemAdapter(item));
                    item.Save();
                }
                catch (Exception e)
                {
                    errors.Add(new ChangeError { Id = change.Id, Message = e.Message });
                }
            }

            return errors;
        }

        /// <summary>
        /// Saves the new item with its title and fields, linked under the parent when ParentId is
        /// set. A value the type does not allow throws ValidationException.
        /// </summary>
        public IWorkItem CreateWorkItem(CreateWorkItemCommand command)
        {
            var store = GetStore();
            var type = store.Projects[command.Project].WorkItemTypes[command.Type];
            var item = type.NewWorkItem();

            item.Title = command.Title;
            foreach (var field in command.Fields)
            {
                item.Fields[field.Key].Value = field.Value;
            }

            if (command.ParentId > 0)
            {
                item.WorkItemLinks.Add(new WorkItemLink(store.WorkItemLinkTypes[HierarchyLinkType].ReverseEnd, command.ParentId));
            }

            item.Save();

            return new Tfs2013WorkItemAdapter(item);
        }

        /// <summary>
        /// The child holds the link, through the reverse end of the hierarchy. A child that already
        /// has another parent is refused with WorkItemLinkValidationException.
        /// </summary>
        public void LinkParent(int parentId, int childId)
        {
            var store = GetStore();
            var child = store.GetWorkItem(childId);

            child.WorkItemLinks.Add(new WorkItemLink(store.WorkItemLinkTypes[HierarchyLinkType].ReverseEnd, parentId));
            child.Save();
        }

        private WorkItemStore GetStore()
        {
            return storeProvider.GetWorkItemStore();
        }
    }
}
