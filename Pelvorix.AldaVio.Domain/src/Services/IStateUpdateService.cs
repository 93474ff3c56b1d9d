/*
 * Builds the IWorkItemAction sequence for a state change, optionally tied to a column type. It
 * also builds sequences for custom-board (fast track) moves and expedite toggles, and each result
 * fits the actions parameter of IBacklogItemRepository.Save.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Services.Actions;
using System.Collections.Generic;

#nullable enable
namespace Pelvorix.AldaVio.Domain.Services
{
    public interface IStateUpdateService
    {
        IEnumerable<IWorkItemAction> BuildActions(string state);

        IEnumerable<IWorkItemAction> BuildActions(string state, string columnType);

        IEnumerable<IWorkItemAction> BuildFastTrackActions(string state, FastTrackColumn column, bool isExpedite);

        IEnumerable<IWorkItemAction> BuildFastTrackExpediteActions(string fastTrackState, bool isExpedite);
    }
}
