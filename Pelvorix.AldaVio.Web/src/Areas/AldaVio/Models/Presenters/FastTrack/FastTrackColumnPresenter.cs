/*
 * Turns a fast track board and a set of backlog items into one column view model per board column,
 * kept in board column order. For each column it asks the domain which items fall into that column
 * and passes them to the card item presenter to make cards. Each column also gets a width class
 * built from the total column count. If no column ends up with any card, the whole list is
 * emptied, so callers get an empty list instead of a row of empty columns.
 */
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.TaskBoard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.FastTrack {
    public class FastTrackColumnPresenter : IFastTrackColumnPresenter {
        private readonly IFastTrackCardItemPresenter _fastTrackCardItemPresenter;

        /// <summary>
        /// Prefix for the width class, with the column count appended: a four-column board yields
        /// "columnCount4" on every column.
        /// </summary>
        private const string WidthCSSClassName = "columnCount";

        public FastTrackColumnPresenter(IFastTrackCardItemPresenter fastTrackCardItemPresenter)
        {
            _fastTrackCardItemPresenter = fastTrackCardItemPresenter;
        }

        public IList<ColumnViewModel> GetColumnsViewModels(FastTrackBoard fastTrackBoard, BacklogItems backlogItems, List<string> typesAllowingChildren) {
            var columnCount = fastTrackBoard.Columns.Count;

            var columnViewModels = new List<ColumnViewModel>();

            columnViewModels.AddRange(GetFastTrackColumnViewModels(fastTrackBoard, backlogItems, columnCount, typesAllowingChildren));

            // Clearing makes a board with no cards return an empty list; a board with zero columns
            // already produces an empty list.
            if (AllColumnsAreEmpty(columnViewModels)) {
                columnViewModels.Clear();
            }

            return columnViewModels;
        }

        private bool AllColumnsAreEmpty(List<ColumnViewModel> columnViewModels) {
            return !columnViewModels.Any(column => column.CardItems.Any());
        }

        private IEnumerable<ColumnViewModel> GetFastTrackColumnViewModels(FastTrackBoard fastTrackBoard, BacklogItems backlogItems, int columnCount, List<string> typesAllowingChildren) {
            // InFastTrackColumn receives the full column list along with the current column, so
            // placement can take the other columns into account.
            return fastTrackBoard.Columns.Select(fastTrackColumn => new ColumnViewModel {
                CardItems = _fastTrackCardItemPresenter.GetCardItemViewModels(fastTrackBoard, backlogItems
                                                                              .InFastTrackColumn(fastTrackColumn,
                                                                                                 fastTrackBoard.Columns), typesAllowingChildren).ToList(),
                WidthCssClass = WidthCSSClassName + columnCount,
                Type = fastTrackColumn.Name
            })
                .ToList();
        }
    }
}
