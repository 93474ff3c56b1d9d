/*
 * Reads rankable items by id, by neighbor or by rank and writes changed items back; ranks are
 * longs, and Spacing is a settable long.
 */
namespace Pelvorix.AldaVio.Core.Ranking
{
    using System.Collections.Generic;

    public interface IRankableItemProvider
    {
        long Spacing { get; set; }
        /// <summary>
        /// Takes all changed items as one batch.
        /// </summary>
        void ApplyChanges(IEnumerable<RankableItem> items);
        IEnumerable<RankableItem> GetAll();
        IEnumerable<RankableItem> GetBetweenRankRange(long from, long to);
        RankableItem GetById(int id);
        RankableItem GetPrevious(RankableItem item);
        RankableItem GetPreviousById(int id);
        IEnumerable<RankableItem> GetRankGreaterOrEqualThan(long rank);
        IEnumerable<RankableItem> GetTopZeroRankItems();
        IEnumerable<RankableItem> GetNegativeRank();
    }
}
