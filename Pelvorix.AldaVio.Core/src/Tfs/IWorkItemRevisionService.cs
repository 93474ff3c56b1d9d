/*
 * Lists the revisions of one work item by its id.
 */
namespace Pelvorix.AldaVio.Core.Tfs
{
    using System.Collections.Generic;

    public interface IWorkItemRevisionService
    {
        IList<Revision> GetRevisions(int workItemId);
    }
}
