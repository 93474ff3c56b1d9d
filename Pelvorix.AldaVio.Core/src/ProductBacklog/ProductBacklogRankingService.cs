using System;
using System.Linq;
using Pelvorix.AldaVio.Domain.Exceptions;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Domain.Ranking;
using Pelvorix.AldaVio.Domain.Repositories;

namespace Pelvorix.AldaVio.Core.ProductBacklog
{
    /// <summary>
    /// Ranks product backlog items with the domain ranking over the backlog of the current
    /// project context. Items are ranked among their siblings, the children of one parent.
    /// </summary>
    public class ProductBacklogRankingService : IProductBacklogRankingService
    {
        /// <summary>
        /// Gap between ranks after a reset, the same as the domain ranking uses.
        /// </summary>
        private const long RankInterval = 1000000;

        private readonly IBacklogItemRepository _backlogItemRepository;

        public ProductBacklogRankingService(IBacklogItemRepository backlogItemRepository)
        {
            _backlogItemRepository = backlogItemRepository;
        }

        /// <summary>
        /// previousId may also be the parent of the moved items, which makes them its first
        /// children.
        /// </summary>
        public void MoveAfter(int previousId, int[] idsToMove, string project)
        {
            var items = GetBacklogInRankOrder();
            Place(items, GetRankableItems(items, idsToMove), previousId, true);
        }

        /// <summary>
        /// nextId is the item the moved items are placed before; with no such item there is
        /// nothing to order them against.
        /// </summary>
        public void MoveToTop(int[] selectedIds, int nextId, string project)
        {
            var items = GetBacklogInRankOrder();
            var selected = GetRankableItems(items, selectedIds);
            if (items.GetById(nextId) == null) return;
            Place(items, selected, nextId, false);
        }

        /// <summary>
        /// Rank 0 marks an item as unprioritized, which lists it apart from the ordered backlog.
        /// </summary>
        public void MoveToUnordered(int[] selectedIds, string project)
        {
            var items = GetBacklogInRankOrder();
            var selected = GetRankableItems(items, selectedIds);
            foreach (var item in selected)
            {
                item.Rank = 0;
            }

            _backlogItemRepository.UpdateAll(selected.ToList());
        }

        /// <summary>
        /// The items go before nextId, or after previousId when there is no next item; with
        /// neither there is nothing to rank against.
        /// </summary>
        public void Rank(int previousId, int nextId, int[] backlogItemIds, string project)
        {
            if (previousId == 0 && nextId == 0) return;

            var items = GetBacklogInRankOrder();
            var selected = GetRankableItems(items, backlogItemIds);
            if (nextId == 0)
                Place(items, selected, previousId, true);
            else
                Place(items, selected, nextId, false);
        }

        /// <summary>
        /// Renumbers the prioritized items in backlog order, RankInterval apart, which makes room
        /// again where moves have packed ranks together. Returns the error message, or an empty
        /// string when the ranks were reset.
        /// </summary>
        public string ResetRanks(string projectName)
        {
            try
            {
                var items = GetBacklogInRankOrder();
                var rankable = items.ExcludingUnprioritizedItems().Where(item => item.Rankable).ToList();
                long rank = 0;
                foreach (var item in rankable)
                {
                    rank += RankInterval;
                    item.Rank = rank;
                }

                if (rankable.Any()) _backlogItemRepository.UpdateAll(rankable);
                return string.Empty;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// The domain ranking reads neighbours from the list order, so the backlog is put in rank
        /// order first; a missing rank counts as zero there, so items without one come first.
        /// </summary>
        private BacklogItems GetBacklogInRankOrder()
        {
            var items = _backlogItemRepository.GetBacklogItemsUnderBacklog();
            return new BacklogItems(items.OrderBy(item => item.Rank.GetValueOrDefault()));
        }

        private static IBacklogItem[] GetRankableItems(BacklogItems items, int[] ids)
        {
            var selected = ids.Select(items.GetById).Where(item => item != null).ToArray();
            if (!selected.Any()) throw new NoItemsToRankException();

            var rankable = selected.Where(item => item.Rankable).ToArray();
            if (!rankable.Any()) throw new NoRankableItemsToRankException();

            return rankable;
        }

        private void Place(BacklogItems items, IBacklogItem[] selected, int targetId, bool dropAfterTarget)
        {
            var parent = items.GetParent(selected[0]);
            var target = items.GetById(targetId);
            // The row next to a drop may sit deeper in the tree; the items are then placed next to
            // that row's ancestor on their own level.
            while (target != null && target != parent && items.GetParent(target) != parent)
            {
                target = items.GetParent(target);
            }

            if (target == null) throw new AldaVioException(Resources.RankAfterItemNotFound);

            if (target == parent)
            {
                // Placed after their own parent: before its first other child, if it has one.
                target = items.GetChildren(parent.Id).FirstOrDefault(item => !selected.Contains(item));
                if (target == null) return;
                dropAfterTarget = false;
            }

            if (!target.Rankable)
                throw new AldaVioException(dropAfterTarget ? Resources.CannotRankAfterNonRankableItem : Resources.WorkItemNotRankable);

            var ranked = new RankingAction(items, target, dropAfterTarget, selected).Rank();
            _backlogItemRepository.UpdateAll(ranked.Rankable);
        }
    }
}
