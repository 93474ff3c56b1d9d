/*
 * Splits a backlog into numbered card stacks by walking its root items and placing each root
 * together with all its descendants in the current stack. A stack is closed once it reaches the
 * size limit. A root's subtree is never divided, so a stack can exceed the limit.
 */
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Domain.Models;

namespace Pelvorix.AldaVio.Domain.Pagination
{
    public class CardStacks : List<CardStack>
    {
        private readonly BacklogItems backlogItems;
        private readonly BacklogItems rootItems;
        private readonly int backlogItemsPerStack;

        public CardStacks(BacklogItems backlogItems, int backlogItemsPerStack)
        {
            this.backlogItems = backlogItems;
            this.backlogItemsPerStack = backlogItemsPerStack;
            rootItems = backlogItems.RootItems;
            CreateStacks();
        }

        public int GetFirstItemFromStack(int stackNumber)
        {
            // An unknown or empty stack gives 0, which callers read as no neighbour.
            var stack = this.FirstOrDefault(cs => cs.Number == stackNumber);
            return stack == null || stack.BacklogItems.Count == 0 ? 0 : stack.BacklogItems[0].Id;
        }

        private void CreateStacks()
        {
            var stack = CreateCardStack();

            foreach (var item in rootItems)
            {
                stack.Add(item);
                stack.AddRange(backlogItems.GetDescendents(item.Id));
                // Example: with a limit of 10 and roots whose subtrees hold 4, 4 and 3 items,
                // stack 1 ends with 11 items and an empty stack 2 is opened.
                if (stack.Count >= backlogItemsPerStack)
                {
                    stack = CreateCardStack();
                }
            }
            // The trailing empty stack is dropped, but a lone empty stack is kept, so an empty
            // backlog still yields stack 1.
            if (stack.Count == 0 && Count > 1) Remove(stack);
        }

        private CardStack CreateCardStack()
        {
            var stack = new CardStack(this.Count + 1);
            Add(stack);
            return stack;
        }
    }
}
