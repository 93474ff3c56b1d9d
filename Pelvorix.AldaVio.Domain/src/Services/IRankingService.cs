/*
 * Reorders work items by id. An item can be dropped between two neighbours, or a selection can be
 * moved after an item, to the top, or to unordered.
 */
namespace Pelvorix.AldaVio.Domain.Services
{
    /// <summary>
    /// Ranking service interface.
    /// </summary>
    public interface IRankingService
    {
        /// <summary>
        /// Takes the current parent and the ids of the items before and after the dropped one.
        /// </summary>
        void Rank(int currentParentId, int previousId, int droppedId, int nextId);

        void MoveAfter(int previousId, int[] selectedIds);

        void MoveToUnordered(int[] selectedIds);

        void MoveToTop(int[] selectedIds);
    }
}
