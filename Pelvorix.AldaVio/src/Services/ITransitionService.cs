/*
 * Declares a boolean check of a backlog item's move to nextState.
 */
using Pelvorix.AldaVio.Models;

namespace Pelvorix.AldaVio.Services
{
    public interface ITransitionService
    {
        bool IsAnAllowedTransition(IBacklogItem backlogItem, string nextState);
    }
}
