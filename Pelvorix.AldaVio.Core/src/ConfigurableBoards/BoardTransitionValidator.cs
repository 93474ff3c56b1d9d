using Pelvorix.AldaVio.Core.ConfigurableBoards.Model;
using Pelvorix.AldaVio.Core.Tfs;
using Pelvorix.AldaVio.Domain.Exceptions;
using Pelvorix.AldaVio.Domain.Properties;

namespace Pelvorix.AldaVio.Core.ConfigurableBoards
{
    /// <summary>
    /// Throws when a card may not be moved into a column: the column must show the card's type and
    /// the target state, and the type's workflow must allow the change from the current state.
    /// </summary>
    public class BoardTransitionValidator : IBoardTransitionValidator
    {
        private readonly IWorkItemDefinitionService _workItemDefinitionService;

        public BoardTransitionValidator(IWorkItemDefinitionService workItemDefinitionService)
        {
            _workItemDefinitionService = workItemDefinitionService;
        }

        public void ValidateTransition(string projectName, BoardConfigurationColumn column, string state, string originalState, string workItemType)
        {
            if (!column.States.ContainsKey(workItemType))
                throw new AldaVioException(string.Format(Resources.BoardConfigurationWorkItemTypeNotMapped, workItemType));

            if (!column.States[workItemType].Contains(state))
                throw new AldaVioException(string.Format(Resources.BoardConfigurationStateNotMapped, column.Title, state));

            // Staying in the same state, e.g. between two columns that share it, needs no
            // transition.
            if (state == originalState) return;

            var transitions = _workItemDefinitionService.GetTransitions(workItemType, projectName);
            if (!transitions.ContainsKey(originalState) || !transitions[originalState].Contains(state))
                throw new AldaVioException(string.Format(Resources.BoardConfigurationStateTransitionNotAllowed, column.Title, state, workItemType));
        }
    }
}
