/*
 * Turns a rank action on work items into field changes. It reads each item's rank from the
 * configured ranking field, sorts the items by rank, and applies RankingBehavior with a Spacing of
 * 1000. It then returns change commands only for items whose rank moved.
 */
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Core.Tfs;

namespace Pelvorix.AldaVio.Core.Ranking
{
    public class WorkItemRankingService
    {    
        private readonly RankingBehavior _rankingBehavior = new RankingBehavior { Spacing = 1000 };

        private class RankableItem : RankingBehavior.IRankable
        {
            /// <summary>
            /// The rank is captured at construction so HasChanged reports only the items the move
            /// actually touched.
            /// </summary>
            private readonly long _initialRank;

            public RankableItem(int id, long rank)
            {
                Id = id;
                Rank = rank;
                _initialRank = rank;
            }

            public int Id { get; private set; }
            public long Rank { get; set; }

            public bool HasChanged()
            {
                return Rank != _initialRank;
            }
        }

        public IEnumerable<IWorkItemChange> Rank(RankAction rankAction, Configuration.ProjectConfiguration projectConfig, IEnumerable<IWorkItem> items)
        {
            // An item without a value in the ranking field is ranked 0.
            var rankableItems = items.TrySelect(x => ToRankable(projectConfig, x)).ToList();

            Rank(rankAction, rankableItems);

            // rankableItems holds the same objects that were sorted and modified, so their new
            // ranks are visible here. The result is evaluated lazily, and each enumeration builds
            // new change commands.
            return rankableItems.Where(item => item.HasChanged()).Select(item => ToWorkItemChange(projectConfig, item));
        }

        private static RankableItem ToRankable(Configuration.ProjectConfiguration projectConfig, IWorkItem item)
        {
            return new RankableItem(item.Id, item.GetLong(projectConfig.RankingField, 0));
        }

        private static IWorkItemChange ToWorkItemChange(Configuration.ProjectConfiguration projectConfig, RankableItem item)
        {
            return new ChangeWorkItemCommand(item.Id).Set(projectConfig.RankingField, item.Rank);
        }

        private void Rank(RankAction rankAction, IEnumerable<RankingBehavior.IRankable> rankableItems)
        {
            // OrderBy is stable, so equal ranks keep their input order; the sorted copy meets
            // RankingBehavior's requirement of a list in ascending rank.
            var sorted = rankableItems.OrderBy(x => x.Rank).ToList();

            if (rankAction.MoveBefore)
                _rankingBehavior.MoveBeforeTarget(rankAction.MovedItemId, rankAction.TargetItemId, sorted);
            else
                _rankingBehavior.MoveAfterTarget(rankAction.MovedItemId, rankAction.TargetItemId, sorted);
        }
    }
}
