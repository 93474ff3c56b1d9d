/*
 * Turns a column list and a set of backlog items into one view model per column, each holding the
 * cards of the items that belong to that column's type.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.TaskBoard
{
    using Domain.Models;
    using Domain.Models.Context;
    using Domain.Services.Configuration.ColumnsItems;
    using System.Collections.Generic;
    using System.Linq;
    using ViewModels.TaskBoard;

    public class ColumnPresenter : IColumnPresenter
    {
        private readonly ICardItemPresenter cardItemPresenter;

        private readonly IApplicationContext applicationContext;

        public ColumnPresenter(ICardItemPresenter cardItemPresenter, IApplicationContext applicationContext)
        {
            this.cardItemPresenter = cardItemPresenter;
            this.applicationContext = applicationContext;
        }

        public IEnumerable<ColumnViewModel> GetColumnsViewModels(Columns columns, BacklogItems backlogItems, List<string> typesAllowingChildren)
        {
            // Every column gets the same width class from the total, e.g. four columns give
            // "columnCount4" on each.
            int columnCount = columns.Count;
            // The Select is deferred, so column view models are rebuilt each time the result is
            // enumerated.
            return columns.Select(c => this.GetColumnViewModel(c, backlogItems, columnCount, typesAllowingChildren));
        }

        private ColumnViewModel GetColumnViewModel(Column column, BacklogItems backlogItems, int columnCount, List<string> typesAllowingChildren)
        {
            // Count comes from this filtered set, so it reports the items in the column rather
            // than the number of card view models produced.
            var backlogItemsForColumn = backlogItems.InColumn(column.ColumnType);
            var cardItemViewModels = cardItemPresenter.GetCardItemViewModels(null, backlogItemsForColumn, typesAllowingChildren);

            return new ColumnViewModel
            {
                Type = column.ColumnType,
                CardItems = cardItemViewModels.ToList(),
                Count = backlogItemsForColumn.Count,
                WidthCssClass = $"columnCount{columnCount}"
            };
        }
    }
}
