/*
 * Answers whether a backlog item may move to a given state.
 */
using Pelvorix.AldaVio.Domain.Models;

namespace Pelvorix.AldaVio.Domain.Services
{
    public interface ITransitionService
    {
        bool IsAnAllowedTransition(IBacklogItem backlogItem, string nextState);
    }
}
