/*
 * Accepts a state change only if the item's own list of allowed states includes the requested
 * state.
 */
using Pelvorix.AldaVio.Domain.Models;

namespace Pelvorix.AldaVio.Domain.Services {
  public class TransitionService : ITransitionService {
    public bool IsAnAllowedTransition(IBacklogItem backlogItem, string nextState) {
      return backlogItem.AllowedStates.Contains(nextState);
    }
  }
}
