/*
 * Moves a selected backlog item next to a drop target among the items that share its parent, and
 * renumbers their ranks. The constructor narrows the backlog to the selected item's siblings. It
 * also turns a drop after a target into a drop before the target's next sibling, when one exists.
 * Apply then gathers the selected item, the target and any neighbours whose rank sits close to the
 * target's. It spreads their ranks over a range bounded by the items just outside that group, then
 * saves them through the repository.
 */
using System;
using System.Linq;
using Pelvorix.AldaVio.Models;
using Pelvorix.AldaVio.Repositories;

namespace Pelvorix.AldaVio.Ranking
{
    public class RankingAction
    {
        /// <summary>
        /// This is the gap per item when nothing after the group bounds the range. For example,
        /// three rankables starting at 4000 get an upper bound of 3004000.
        /// </summary>
        private const double RankInterval = 1000000;    
        private readonly IBacklogItem targetItem;
        private readonly IBacklogItem selectedItem;
        private readonly BacklogItems siblings;
        private readonly bool dropAfterTarget;
        private readonly IBacklogItemRepository backlogItemRepository;

        public RankingAction(BacklogItems everything, IBacklogItem targetItem, bool dropAfterTarget, IBacklogItem selectedItem, IBacklogItemRepository backlogItemRepository)
        {
            this.selectedItem = selectedItem;
            // Siblings are the items whose parent equals the selected item's parent, compared with
            // ==.
            this.siblings = FilterBacklogItems(everything);
            this.backlogItemRepository = backlogItemRepository;

            // This must run after siblings and selectedItem are set, because
            // DetermineCorrectTarget walks the siblings and skips the selected item.
            this.targetItem = DetermineCorrectTarget(targetItem, ref dropAfterTarget);
            this.dropAfterTarget = dropAfterTarget;
        }

        private BacklogItems FilterBacklogItems(BacklogItems backlogItems)
        {
            var parentOfSelectedItem = backlogItems.GetParent(selectedItem);
            return new BacklogItems(from i in backlogItems where backlogItems.GetParent(i) == parentOfSelectedItem select i);
        }

        private IBacklogItem DetermineCorrectTarget(IBacklogItem targetItem, ref bool dropAfterTarget)
        {
            // Dropping after A when B follows A becomes dropping before B, and the selected item
            // is skipped when finding B. So dropAfterTarget stays true only when the target has no
            // next sibling.
            if (dropAfterTarget)
            {
                var nextItem = FindNextItemOf(targetItem);
                if (nextItem != null)
                {
                    dropAfterTarget = false;
                    return nextItem;
                }
            }
            return targetItem;
        }

        public void Apply()
        {
            // The order matters: the range needs the gathered group's first and last items, and
            // saving must follow ranking.
            var rankable = GatherRankables();
            var rankSequence = CreateRankSequence(rankable);
            rankable.Rank(rankSequence);
            rankable.Save(backlogItemRepository);
        }

        private Range CreateRankSequence(RankableList rankable)
        {
            var startingRank = GetStartingRank(rankable);
            var nextRank = GetNextRank(rankable, startingRank);
            return new Range(startingRank, nextRank);
        }

        private double GetNextRank(RankableList rankable, double startingRank)
        {
            // The upper bound is the rank of the sibling after the group, found with the selected
            // item excluded so its old position is ignored. If the drop is after the last item, or
            // nothing follows, the bound is startingRank plus RankInterval for each rankable.
            var lastItem = rankable.Last;
            var nextAdjacentItem = siblings.Excluding(selectedItem).NextItemOf(lastItem);
            if (!dropAfterTarget && nextAdjacentItem != null)
            {
                return nextAdjacentItem.Rank;
            }
            return startingRank + (RankInterval*rankable.Count);
        }

        private double GetStartingRank(RankableList rankable)
        {
            // The lower bound is the rank of the sibling just before the group, or 0 when the
            // group starts the list.
            var firstItem = rankable.First;
            var previousItem = siblings.PreviousItemOf(firstItem);
            if (previousItem != null) return previousItem.Rank;
            return 0;
        }

        private RankableList GatherRankables()
        {
            // The list starts with the selected item. The target goes before or after it, and then
            // close-ranked neighbours are added outward on each side.
            var rankable = new RankableList(selectedItem);
            AddTarget(rankable);
            AddPreviousOfTargetWithSameRank(rankable);
            AddNextOfTargetWithSameRank(rankable);
            return rankable;
        }

        private void AddTarget(RankableList rankable)
        {
            if (dropAfterTarget)
            {
                rankable.AddPrevious(targetItem);
            }
            else
            {
                rankable.AddNext(targetItem);
            }
        }

        private void AddNextOfTargetWithSameRank(RankableList collection)
        {
            // Walks forward from the target, skipping the selected item. The first neighbour that
            // does not need re-ranking ends the walk.
            for (IBacklogItem nextItem = FindNextItemOf(targetItem); nextItem != null && MustBeReRanked(nextItem); nextItem = FindNextItemOf(nextItem))
            {
                collection.AddNext(nextItem);
            }
        }

        private IBacklogItem FindNextItemOf(IBacklogItem targetItem)
        {
            var nextItem = siblings.NextItemOf(targetItem);
            // The recursion skips the selected item, so it is never treated as a neighbour of the
            // target.
            if (nextItem != null && nextItem.Equals(selectedItem))
            {
                return FindNextItemOf(nextItem);
            }
            return nextItem;
        }

        private void AddPreviousOfTargetWithSameRank(RankableList collection)
        {            
            // Mirrors the forward walk: it goes backward from the target, skipping the selected
            // item, and stops at the first neighbour that does not need re-ranking.
            for (IBacklogItem previousItem = FindPreviousItemOf(targetItem); previousItem != null && MustBeReRanked(previousItem); previousItem = FindPreviousItemOf(previousItem))
            {
                collection.AddPrevious(previousItem);
            }
        }

        private IBacklogItem FindPreviousItemOf(IBacklogItem targetItem)
        {
            var previousItem = siblings.PreviousItemOf(targetItem);
            if (previousItem != null && previousItem.Equals(selectedItem))
            {
                return FindPreviousItemOf(previousItem);
            }
            return previousItem;
        }

        private bool MustBeReRanked(IBacklogItem neighbor)
        {
            // A neighbour is too close when its rank differs from the target's by less than the
            // sibling count. For example, with 10 siblings, ranks 500 and 507 differ by 7, so that
            // neighbour is re-ranked.
            return Math.Abs(neighbor.Rank - targetItem.Rank) < siblings.Count;    
        }
    }
}
