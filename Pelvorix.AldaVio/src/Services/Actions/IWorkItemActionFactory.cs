using Pelvorix.AldaVio.Services.Configuration.ColumnsItems;

namespace Pelvorix.AldaVio.Services.Actions
{
    /// <summary>
    /// Factory of the actions applied to a work item when it changes column or state.
    /// </summary>
    public interface IWorkItemActionFactory
    {
        /// <summary>
        /// Creates the action that updates the assignment when the item moves to nextColumn.
        /// </summary>
        IWorkItemAction AssignmentOnColumnChange(Column nextColumn);

        /// <summary>
        /// Creates the action that clears the remaining work when the item moves to nextColumn.
        /// </summary>
        IWorkItemAction ClearWorkRemainingOnColumnChange(Column nextColumn);

        /// <summary>
        ///  Create a ChangeStateAction workItemAction that change the state of a backlogitem. 
        /// </summary>
        IWorkItemAction ChangeStateAction(string state);

        /// <summary>
        /// Change "work Remaining" to "work estimate" value when required.
        /// </summary>
        /// <returns> ResetWorkRemainingWhenRequiredAction workitemAction. </returns>
        IWorkItemAction ResetWorkRemainingWhenRequiredAction();
    }
}
