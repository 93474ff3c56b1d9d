/*
 * Reorders a list sorted by ascending rank in place when one item is dropped before or after
 * another, giving the moved item a rank between its new neighbours. When the two neighbours' ranks
 * differ by 0 or 1, the moved item and every item after it are renumbered in steps of Spacing.
 * Callers must pass a list already sorted by Rank and must set Spacing first, because it defaults
 * to 0.
 */
using System.Collections.Generic;
using System.Linq;

namespace Pelvorix.AldaVio.Core.Ranking
{
    public class RankingBehavior
    {
        public int Spacing { get; set; }
        
        public void MoveBeforeTarget(int itemId, int beforeItemId, List<IRankable> orderedList)
        {
            // Both lookups happen before the removal. target keeps a reference to the target
            // object, whose rank is read below.
            var item = orderedList.FirstOrDefault(x => x.Id == itemId);
            var target = orderedList.FirstOrDefault(x => x.Id == beforeItemId);

            if (item == null)
                return;
            
            // Removing the item first means the index lookups below see the list without the moved
            // item.
            orderedList.Remove(item);
            
            if (target != null)
            {
                // FindIndex is repeated instead of reusing target so that the position
                // reflects the list after the removal.
                var index = orderedList.FindIndex(x => x.Id == beforeItemId);

                if (index == 0)
                {
                    // Example: a target rank of 1000 with Spacing 1000 puts the item at 0, so
                    // ranks can go below zero.
                    item.Rank = target.Rank - Spacing;
                    orderedList.Insert(0, item);
                }
                else
                {
                    // index is above 0 here, so the item before the target exists and becomes the
                    // lower neighbour.
                    var previous = orderedList[index - 1];

                    // when ranks are within one space from one another, we need to reorganize
                    if (previous.Rank == target.Rank || previous.Rank == target.Rank - 1)
                    {
                        item.Rank = previous.Rank + Spacing;
                        
                        var rankCounter = item.Rank + Spacing;
                        // Starts at index, which is the target, so the target and every later item
                        // get item.Rank plus Spacing, plus 2 Spacing, and so on. Example: previous
                        // 2000 and target 2001 give item 3000, target 4000, next 5000. Items
                        // before the slot keep their ranks.
                        for (int i = index; i < orderedList.Count; i++)
                        {
                            orderedList[i].Rank = rankCounter;
                            rankCounter += Spacing;
                        }
                    }
                    else
                    {
                        // The integer division rounds down: previous 1000 and target 3000 give
                        // 2000, while 1000 and 1003 give 1001.
                        item.Rank = previous.Rank + (target.Rank - previous.Rank)/2;
                    }
                    
                    orderedList.Insert(index, item);
                }
            }
        }

        public void MoveAfterTarget(int itemId, int afterItemId, List<IRankable> orderedItems)
        {
            var item = orderedItems.FirstOrDefault(x => x.Id == itemId);
            var target = orderedItems.FirstOrDefault(x => x.Id == afterItemId);
            if (item == null)
                return;
            
            orderedItems.Remove(item);
            
            if (target != null)
            {
                int index = orderedItems.FindIndex(x => x.Id == afterItemId);

                // The target is last, so the item is appended Spacing above the target.
                if (index == orderedItems.Count - 1)
                {
                    orderedItems.Insert(index + 1, item);
                    item.Rank = target.Rank + Spacing;
                }
                else
                {
                    var next = orderedItems[index + 1];

                    // when ranks are within one space from one another, we need to reorganize
                    if (target.Rank == next.Rank || target.Rank == next.Rank - 1)
                    {
                        item.Rank = target.Rank + Spacing;
                        
                        var rankCounter = item.Rank + Spacing;
                        // Renumbering starts at the old next item. Example: target 5000 and next
                        // 5001 give item 6000, next 7000, and so on.
                        for (int i = index + 1; i < orderedItems.Count; i++)
                        {
                            orderedItems[i].Rank = rankCounter;
                            rankCounter += Spacing;
                        }
                    }
                    else
                    {
                        // Example: target 1000 and next 2000 give 1500.
                        item.Rank = target.Rank + (next.Rank - target.Rank)/2;
                    }
                    
                    // Insert the item between target and next
                    orderedItems.Insert(index + 1, item);
                }
            }
        }

        /// <summary>
        /// Id is used to find items, and Rank is a settable long that the move methods overwrite.
        /// </summary>
        public interface IRankable
        {
            int Id { get; }
            long Rank { get; set; }
        }
    }
}
