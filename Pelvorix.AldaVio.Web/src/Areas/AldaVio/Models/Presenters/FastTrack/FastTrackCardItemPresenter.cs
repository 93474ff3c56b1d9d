/*
 * Works out which columns of a fast-track board a backlog item may occupy, returning their
 * zero-based positions as a comma-separated string; a column qualifies when one of its states
 * matches both the item's type name and its allowed states.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Shared;
using System;
using System.Linq;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.FastTrack
{
    public class FastTrackCardItemPresenter : CardItemPresenterBase, IFastTrackCardItemPresenter
    {
        private readonly IFastTrackBoardRepository fastTrackBoardRepository;

        public FastTrackCardItemPresenter(IConfigurationEngine configurationEngine, IFastTrackBoardRepository fastTrackBoardRepository)
            : base(configurationEngine)
        {
            this.fastTrackBoardRepository = fastTrackBoardRepository;
        }

        protected override string GetAllowedColumns(FastTrackBoard fastTrackBoard, IBacklogItem backlogItem)
        {
            // Indexes are paired before filtering, so they keep board positions; e.g. if only
            // columns 0 and 2 qualify the result is "0,2", and none yields an empty string.
            var allowedColumns = fastTrackBoard.Columns
                .Select((c, i) => new { item = c, index = i })
                .Where(indexedColumn => IsColumnAllowed(indexedColumn.item, backlogItem))
                .Select(indexedColumn => indexedColumn.index);

            return String.Join(",", allowedColumns);
        }

        private static bool IsColumnAllowed(FastTrackColumn column, IBacklogItem backlogItem)
        {
            // Both tests must hold for the same state entry, so a column with no states is never
            // allowed.
            return column.States.Any(s => s.WorkItemType == backlogItem.BacklogItemType.Name && backlogItem.AllowedStates.Contains(s.SelectedState));
        }
    }
}
