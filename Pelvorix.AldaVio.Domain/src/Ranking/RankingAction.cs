/*
 * Moves one or more selected backlog items before or after a target item and gives new ranks to
 * whatever has to change. The constructor narrows the backlog to the items sharing the first
 * selected item's parent, and turns "drop after X" into "drop before the item following X" when
 * there is one. Rank gathers the selected items, the target and the target's close-ranked
 * neighbours, takes the rank of the item before the block and of the item after it as bounds, and
 * spreads the block's ranks evenly between them.
 */
using System;
using System.Linq;
using Pelvorix.AldaVio.Domain.Models;

namespace Pelvorix.AldaVio.Domain.Ranking
{
    public class RankingAction
    {
        /// <summary>
        /// Rank room given to each item when no upper bound exists.
        /// </summary>
        private const long RankInterval = 1000000;
        private readonly IBacklogItem targetItem;
        private readonly IBacklogItem[] selectedItems;
        private readonly BacklogItems siblings;
        private readonly bool dropAfterTarget;

        public RankingAction(BacklogItems everything, IBacklogItem targetItem, bool dropAfterTarget, IBacklogItem selectedItem)
        {
            selectedItems = new[] { selectedItem };
            this.siblings = FilterBacklogItems(everything);
            // After this, dropAfterTarget stays true only when the target has no following sibling
            // that is not selected.
            this.targetItem = DetermineCorrectTarget(targetItem, ref dropAfterTarget);
            this.dropAfterTarget = dropAfterTarget;
        }

        public RankingAction(BacklogItems everything, IBacklogItem targetItem, bool dropAfterTarget, IBacklogItem[] selectedItems)
        {
            this.selectedItems = selectedItems;
            this.siblings = FilterBacklogItems(everything);
            this.targetItem = DetermineCorrectTarget(targetItem, ref dropAfterTarget);
            this.dropAfterTarget = dropAfterTarget;
        }

        private BacklogItems FilterBacklogItems(BacklogItems backlogItems)
        {
            // Siblings are found relative to the first selected item only, so the array must not
            // be empty.
            IBacklogItem parentOfSelectedItem = backlogItems.GetParent(selectedItems[0]);
            return new BacklogItems(backlogItems.Where(i => backlogItems.GetParent(i) == parentOfSelectedItem));
        }

        private IBacklogItem DetermineCorrectTarget(IBacklogItem targetItem, ref bool dropAfterTarget)
        {
            if (dropAfterTarget)
            {
                IBacklogItem nextItem = FindNextItemOf(targetItem);
                if (nextItem != null)
                {
                    dropAfterTarget = false;
                    return nextItem;
                }
            }

            return targetItem;
        }

        public RankableList Rank()
        {
            RankableList list = GatherRankables();

            Range range = CreateRankSequence(list);
            list.Rank(range);

            return list;
        }

        private Range CreateRankSequence(RankableList rankable)
        {
            long startingRank = GetStartingRank(rankable);
            long nextRank = GetNextRank(rankable, startingRank);
            return new Range(startingRank, nextRank);
        }

        private long GetNextRank(RankableList rankable, long startingRank)
        {
            IBacklogItem lastRankable = rankable.Last;
            IBacklogItem nextItem = siblings.Excluding(selectedItems).NextItemOf(lastRankable);
            // Without a usable next item the range is left open: start 5000000 with 3 items gives
            // end 8000000, and Split yields 5750000, 6500000 and 7250000.
            return (!dropAfterTarget && nextItem != null && nextItem.Rankable)
                ? nextItem.Rank.GetValueOrDefault()
                : startingRank + (RankInterval * rankable.Count);
        }

        private long GetStartingRank(RankableList rankable)
        {
            // The lower bound is the rank of the item just before the first neighbour; without a
            // rankable one it is 0.
            IBacklogItem firstRankable = rankable.First;
            IBacklogItem previousItem = siblings.PreviousItemOf(firstRankable);
            return (previousItem != null && previousItem.Rankable) ? previousItem.Rank.GetValueOrDefault() : 0;
        }

        private RankableList GatherRankables()
        {
            var rankable = new RankableList(selectedItems.ToArray());
            AddTarget(rankable);
            AddPreviousOfTargetWithSameRank(rankable);
            AddNextOfTargetWithSameRank(rankable);
            return rankable;
        }

        private void AddTarget(RankableList rankable)
        {
            // Dropping after the target puts it before the selected items; otherwise it follows
            // them.
            if (dropAfterTarget) rankable.AddPrevious(targetItem);
            else rankable.AddNext(targetItem);
        }

        private void AddNextOfTargetWithSameRank(RankableList collection)
        {
            // Walking stops at the first neighbour whose rank is not close to the target's, so
            // only a contiguous run is re-ranked.
            for (IBacklogItem neighbor = FindNextItemOf(targetItem); neighbor != null && MustBeReRanked(neighbor);
                neighbor = FindNextItemOf(neighbor))
            {
                collection.AddNext(neighbor);
            }
        }

        private IBacklogItem FindNextItemOf(IBacklogItem targetItem)
        {
            IBacklogItem result = siblings.NextItemOf(targetItem);
            // Selected items are skipped, since they already sit in the block and are being moved.
            if (result != null && selectedItems.Contains(result)) return FindNextItemOf(result);
            return result;
        }

        private void AddPreviousOfTargetWithSameRank(RankableList collection)
        {
            for (IBacklogItem neighbor = FindPreviousItemOf(targetItem);
                neighbor != null && MustBeReRanked(neighbor);
                neighbor = FindPreviousItemOf(neighbor))
            {
                collection.AddPrevious(neighbor);
            }
        }

        private IBacklogItem FindPreviousItemOf(IBacklogItem targetItem)
        {
            IBacklogItem result = siblings.PreviousItemOf(targetItem);
            if (result != null && selectedItems.Contains(result)) return FindPreviousItemOf(result);
            return result;
        }

        private bool MustBeReRanked(IBacklogItem neighbor)
        {
            // Missing ranks count as 0. With 10 siblings and target rank 500, a neighbour at 495
            // differs by 5 and is re-ranked, while one at 510 differs by 10 and is not.
            return (Math.Abs(neighbor.Rank.GetValueOrDefault() - targetItem.Rank.GetValueOrDefault()) < siblings.Count);
        }
    }
}
