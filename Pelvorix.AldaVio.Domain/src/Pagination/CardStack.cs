/*
 * One numbered page of cards holding backlog items in the order they were added; Count always
 * reflects the current item list.
 */
using Pelvorix.AldaVio.Domain.Models;
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Domain.Pagination
{
    public class CardStack
    {
        /// <summary>
        /// Numbers start at one when stacks are created by CardStacks.
        /// </summary>
        public int Number { get; private set; }
        public BacklogItems BacklogItems { get; private set; }
        public int Count { get { return BacklogItems.Count; } }

        public CardStack(int number)
        {
            Number = number;
            BacklogItems = new BacklogItems();
        }

        public void Add(IBacklogItem backlogItem)
        {
            BacklogItems.Add(backlogItem);
        }

        public void AddRange(IEnumerable<IBacklogItem> backlogItems)
        {
            BacklogItems.AddRange(backlogItems);
        }
    }
}
