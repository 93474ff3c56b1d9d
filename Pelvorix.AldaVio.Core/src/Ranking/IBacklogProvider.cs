/*
 * Returns every backlog entry as hierarchy items, with no filter argument.
 */
namespace Pelvorix.AldaVio.Core.Ranking
{
    using System.Collections.Generic;

    public interface IBacklogProvider
    {
        IEnumerable<HierarchyItem> GetAll();
    }
}
