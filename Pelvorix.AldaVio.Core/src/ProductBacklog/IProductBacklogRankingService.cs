/*
 * Reorders backlog items in a project: after an item, to the top, out of the order, between two
 * items, or by resetting all ranks.
 */
namespace Pelvorix.AldaVio.Core.ProductBacklog
{
    public interface IProductBacklogRankingService
    {
        void MoveAfter(int previousId, int[] idsToMove, string project);
        void MoveToTop(int[] selectedIds, int nextId, string projectName);
        void MoveToUnordered(int[] selectedIds, string projectName);
        void Rank(int previousId, int nextId, int[] backlogItemIds, string project);
        string ResetRanks(string projectName);
    }
}
