/*
 * Computes which configured board columns a card may be moved into, as a comma-separated list of
 * column positions, for the base card presenter.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.TaskBoard
{
    using Domain.Models;
    using Domain.Services.Configuration;
    using Domain.Services.Configuration.ColumnsItems;
    using System.Linq;

    public class CardItemPresenter : CardItemPresenterBase
    {
        public CardItemPresenter(IConfigurationEngine configurationEngine) : base(configurationEngine)
        {
        }

        protected override string GetAllowedColumns(FastTrackBoard fastTrackBoard, IBacklogItem backlogItem)
        {
            var columns = configurationEngine.GetColumns();

            // Positions are zero-based in GetColumns order; e.g. if only the first and third of
            // three columns match, the result is "0,2", and if none match it is an empty string.
            var accessibleIndexes = columns
                .Select((Column c, int i) => new { item = c, index = i })
                .Where((indexedColumn) => IsAllowedColumn(indexedColumn.item, backlogItem))
                .Select(indexedColumn => indexedColumn.index);

            return string.Join(",", accessibleIndexes);
        }

        private static bool IsAllowedColumn(Column column, IBacklogItem backlogItem)
        {
            var columnStates = column.ColumnStates.GetWorkItemTypeStates(backlogItem.BacklogItemType);

            // True when any of the item's allowed states is among the column's states for its
            // type.
            return backlogItem.AllowedStates.Any((string x) => columnStates.States.Contains(x));
        }
    }
}
