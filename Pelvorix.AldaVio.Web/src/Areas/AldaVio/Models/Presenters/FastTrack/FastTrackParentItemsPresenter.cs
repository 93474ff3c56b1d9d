/*
 * Builds the body of the fast track board in two parts. The first is rows for root items that have
 * children, each with that root's descendants spread across the board columns. The second is
 * column cells for orphan items that have no descendants. Each part is built twice, once for
 * expedite items and once for standard ones, by calling the same helper with a flag. The column
 * presenter handles layout, the backlog item presenter builds each row's item, and the parent view
 * state in the application context sets each row's expand or collapse class. Headers and a width
 * class come from the board's columns.
 */
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.ProductBacklog;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.TaskBoard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.FastTrack
{
    public class FastTrackParentItemsPresenter : IFastTrackParentItemsPresenter
    {
        private readonly IBacklogItemPresenter _backlogItemPresenter;
        private readonly IFastTrackColumnPresenter _columnPresenter;
        private readonly IConfigurationEngine _configurationEngine;
        private readonly IApplicationContext _applicationContext;

        public FastTrackParentItemsPresenter(IBacklogItemPresenter backlogItemPresenter, IFastTrackColumnPresenter columnPresenter, IConfigurationEngine configurationEngine, IApplicationContext applicationContext)
        {
            _backlogItemPresenter = backlogItemPresenter;
            _columnPresenter = columnPresenter;
            _configurationEngine = configurationEngine;
            _applicationContext = applicationContext;
        }

        public ParentItemsViewModel GetParentItemsViewModel(FastTrackBoard fastTrackBoard, BacklogItems backlogItems, Backlog backlog)
        {
            // Fetched once and passed down, so every row, column and card is judged against the
            // same list of types that may hold children.
            var typesAllowingChildren = _configurationEngine.GetTypesAllowingChildrenOnSprintBacklog();

            // ToList forces the lazy helpers at this point, so all column presenter calls finish
            // before the view model is built. Expedite parents come first, then expedite orphans,
            // then the standard ones.
            var expediteParentItemViewModels = GetExpediteParentItemsViewModels(fastTrackBoard, backlogItems, typesAllowingChildren).ToList();
            var expediteOtherWorkItemViewModels = GetExpediteOtherWorkItems(fastTrackBoard, backlogItems, typesAllowingChildren).ToList();

            var parentItemViewModels = GetStandardParentItemsViewModels(fastTrackBoard, backlogItems, typesAllowingChildren).ToList();
            var otherWorkItemViewModels = GetStandardOtherWorkItems(fastTrackBoard, backlogItems, typesAllowingChildren).ToList();

            var columnCount = fastTrackBoard.Columns.Count;

            var parentItemsViewModel = new ParentItemsViewModel()
            {
                ShowSelectBoardMessage = string.IsNullOrEmpty(fastTrackBoard.Id),
                IterationId = backlog.Id,
                ColumnHeaders = GetColumnHeaders(fastTrackBoard),
                ParentItems = parentItemViewModels,
                OtherWorkItems = otherWorkItemViewModels,
                ExpediteParentItems = expediteParentItemViewModels,
                ExpediteOtherWorkItems = expediteOtherWorkItemViewModels,
                WidthCssClass = $"columnCount{columnCount}"
            };

            return parentItemsViewModel;
        }

        /// <summary>
        /// Each header uses the column name both as its title and as its type key, and it carries
        /// the column's minimum and maximum item limits.
        /// </summary>
        protected ColumnHeadersViewModel GetColumnHeaders(FastTrackBoard fastTrackBoard)
        {
            return new ColumnHeadersViewModel(
                fastTrackBoard.Columns.Select(fastTrackColumn => new ColumnHeaderViewModel {
                    Title = fastTrackColumn.Name,
                    ColumnType = fastTrackColumn.Name,
                    MinimumItems = fastTrackColumn.MinimumLimit,
                    MaximumItems = fastTrackColumn.MaximumLimit
                }).ToList())
            {
                BoardConfiguration = fastTrackBoard.Name,
                BoardConfigurationTooltip = Resources.BoardConfigurationTooltip
            };
        }

        private IEnumerable<ColumnViewModel> GetOtherWorkItems(FastTrackBoard fastTrackBoard, BacklogItems backlogItems, List<string> typesAllowingChildren, bool isExpedite)
        {
            // A board with no columns gives no orphan cells and never calls the column presenter.
            if (!fastTrackBoard.Columns.Any()) return Enumerable.Empty<ColumnViewModel>();

            // Only orphans that have fast track enabled and a matching expedite flag are kept. If
            // none of them fall into a column, the column presenter returns an empty list.
            var orphansWithoutDescendants = new BacklogItems(backlogItems.OrphansWithoutDescendants.Where(bi => bi.FastTrackEnabled && bi.IsExpedite == isExpedite));
            return _columnPresenter.GetColumnsViewModels(fastTrackBoard, orphansWithoutDescendants, typesAllowingChildren);
        }

        private IEnumerable<ColumnViewModel> GetExpediteOtherWorkItems(FastTrackBoard fastTrackBoard, BacklogItems backlogItems, List<string> typesAllowingChildren)
        {
            return GetOtherWorkItems(fastTrackBoard, backlogItems, typesAllowingChildren, true);
        }

        private IEnumerable<ColumnViewModel> GetStandardOtherWorkItems(FastTrackBoard fastTrackBoard, BacklogItems backlogItems, List<string> typesAllowingChildren)
        {
            return GetOtherWorkItems(fastTrackBoard, backlogItems, typesAllowingChildren, false);
        }

        /// <summary>
        /// This is an iterator, so the column check and all row building run only when the result
        /// is enumerated, which the caller forces with ToList.
        /// </summary>
        private IEnumerable<ParentItemViewModel> GetParentItemsViewModels(FastTrackBoard fastTrackBoard, BacklogItems backlogItems, List<string> typesAllowingChildren, bool isExpedite)
        {
            if (!fastTrackBoard.Columns.Any()) yield break;

            var rootItems = backlogItems.RootItemsWithChildren;

            foreach (var backlogItem in rootItems)
            {
                // Every call walks all root items and keeps only those whose expedite flag
                // matches, so each root lands in exactly one of the two lists.
                if (backlogItem.IsExpedite != isExpedite) continue;

                var backlogItemViewModel = _backlogItemPresenter.GetBacklogItemViewModel(backlogItem);

                // Everything GetDescendents returns for this root goes into the row's columns, not
                // just its direct children, as long as it has fast track enabled.
                var childItems =
                    new BacklogItems(backlogItems.GetDescendents(backlogItem.Id).Where(bi => bi.FastTrackEnabled));
                // If none of these items fall into a column, Columns is an empty list, but the row
                // is still yielded.
                var columns = _columnPresenter.GetColumnsViewModels(fastTrackBoard, childItems, typesAllowingChildren);

                yield return new ParentItemViewModel
                {
                    BacklogItem = backlogItemViewModel,

                    Columns = columns,

                    AllowsChildren = typesAllowingChildren.Contains(backlogItem.BacklogItemType.Name),

                    WorkItemType = backlogItem.BacklogItemType.Name,

                    State = backlogItem.State,

                    DoneCssClass = backlogItem.IsNotDone ? string.Empty : "workItemDone",

                    ExpandCollapseCssClass = GetExpandCollapseCssClass(backlogItem),

                    ChildItemTemplates = backlogItemViewModel.ChildItemTemplates,
                    ExpediteCss = "showExpedite"
                };
            }
        }

        private IEnumerable<ParentItemViewModel> GetExpediteParentItemsViewModels(FastTrackBoard fastTrackBoard, BacklogItems backlogItems, List<string> typesAllowingChildren)
        {
            return GetParentItemsViewModels(fastTrackBoard, backlogItems, typesAllowingChildren, true);
        }

        private IEnumerable<ParentItemViewModel> GetStandardParentItemsViewModels(FastTrackBoard fastTrackBoard, BacklogItems backlogItems, List<string> typesAllowingChildren)
        {
            return GetParentItemsViewModels(fastTrackBoard, backlogItems, typesAllowingChildren, false);
        }

        private string GetExpandCollapseCssClass(IBacklogItem backlogItem)
        {
            // Any parent state other than Expanded gives "collapsed".
            var parentState = _applicationContext.View.FastTrackParentsView.GetParentState(backlogItem);
            return parentState == ParentState.Expanded ? "expanded" : "collapsed";
        }
    }
}
