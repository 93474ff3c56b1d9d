/*
 * Splits backlog items into stacks numbered from 1. Each root item goes into a stack together with
 * all its descendants, so one family never spans two stacks. A new stack starts once the current
 * one reaches the size limit, which means a stack can be larger than the limit.
 */
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Models;

namespace Pelvorix.AldaVio.Pagination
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
      this.rootItems = backlogItems.RootItems;

      this.CreateStacks();
    }

    //Returns the first backlog item id of the desired stack
    public int GetFirstItemFromStack(int stackNumber)
    {
      // An unknown stack number and an empty stack both give 0.
      var stack = this.FirstOrDefault(cs => cs.Number == stackNumber);
      if (stack == null || !stack.BacklogItems.Any())
      {
        return default(int);
      }
      return stack.BacklogItems[0].Id;
    }

    private void CreateStacks()
    {
      var currentStack = this.CreateCardStack();
      foreach (var rootItem in this.rootItems)
      {
        currentStack.Add(rootItem);
        currentStack.AddRange(this.backlogItems.GetDescendents(rootItem.Id));

        // The check runs after a whole family is added. With a limit of 10, a root with 6
        // descendants gives 7 items; a next root with 5 descendants brings the stack to 13, and
        // only then does a new stack open.
        if (currentStack.Count >= this.backlogItemsPerStack)
        {
          currentStack = this.CreateCardStack();
        }
      }
      // A trailing empty stack is dropped unless it is the only one, so with no root items one
      // empty stack remains.
      if (currentStack.Count == 0 && this.Count > 1)
      {
        this.Remove(currentStack);
      }
    }

    private CardStack CreateCardStack()
    {
      // The number is taken from the count before adding. Since only the last stack is ever
      // removed, numbers stay consecutive.
      var cardStack = new CardStack(this.Count + 1);
      this.Add(cardStack);
      return cardStack;
    }
  }
}
