/*
 * Checks a move into a column, given the target and original states and the work item type.
 */
namespace Pelvorix.AldaVio.Core.ConfigurableBoards
{
    using ConfigurableBoards.Model;

    public interface IBoardTransitionValidator
    {
        void ValidateTransition(string projectName, BoardConfigurationColumn column, string state, string originalState, string workItemType);
    }
}
