/*
 * Builds IWorkItemAction objects of the kind IBacklogItemRepository.Save accepts. Assignment and
 * work-remaining actions are driven by the target column, using Column on standard boards and
 * FastTrackColumn on custom boards. State-change actions are built from a state name.
 */
#nullable enable
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Services.Configuration.ColumnsItems;

namespace Pelvorix.AldaVio.Domain.Services.Actions
{
    public interface IWorkItemActionFactory
    {
        IWorkItemAction AssignmentOnColumnChange(Column nextColumn);

        IWorkItemAction AssignmentOnCustomBoardsColumnChange(FastTrackColumn nextColumn);

        IWorkItemAction ClearWorkRemainingOnColumnChange(Column nextColumn);

        IWorkItemAction ChangeStateAction(string state);

        IWorkItemAction ResetWorkRemainingWhenRequiredAction();

        IWorkItemAction ChangeFastTrackStateAction(string fastTrackState);
    }
}
