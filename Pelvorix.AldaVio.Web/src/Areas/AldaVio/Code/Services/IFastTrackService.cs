/*
 * Updates a backlog item's state for a fast-track column and toggles its expedite flag, both by
 * item id.
 */
using Pelvorix.AldaVio.Domain.Models;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Services
{
    public interface IFastTrackService
    {
        IBacklogItem UpdateState(int backlogItemId, FastTrackColumn column);
        void ToggleExpedite(int backlogItemId);
    }
}
