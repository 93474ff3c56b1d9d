/*
 * Assembles the task board: a header row, one row per root item that has children with that root's
 * descendants spread across the columns, and a final row of orphan items without descendants.
 * Columns come from the current project's task board configuration. The same column list is handed
 * to the header, parent-row and orphan-row builders, so their column counts and width class agree.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.TaskBoard
{
    using Core.ProductBacklog.Templates;
    using Domain.Models;
    using Domain.Models.Context;
    using Domain.Services.Configuration;
    using Domain.Services.Configuration.ColumnsItems;
    using ProductBacklog;
    using System.Collections.Generic;
    using System.Linq;
    using ViewModels.TaskBoard;

    public class ParentItemsPresenter : IParentItemsPresenter
    {
        private readonly IBacklogItemPresenter backlogItemPresenter;

        private readonly IColumnPresenter columnPresenter;

        private readonly IApplicationContext applicationContext;

        private readonly IConfigurationEngine configurationEngine;

        private readonly BacklogItemTemplateRepository backlogItemTemplateRepository;

        public ParentItemsPresenter(IBacklogItemPresenter backlogItemPresenter, BacklogItemTemplateRepository backlogItemTemplateRepository, IColumnPresenter columnPresenter, IApplicationContext applicationContext, IConfigurationEngine configurationEngine)
        {
            this.backlogItemPresenter = backlogItemPresenter;
            this.columnPresenter = columnPresenter;
            this.applicationContext = applicationContext;
            this.configurationEngine = configurationEngine;
            this.backlogItemTemplateRepository = backlogItemTemplateRepository;
        }

        public ParentItemsViewModel GetParentItemsViewModel(BacklogItems backlogItems)
        {
            var columns = new Columns(applicationContext.Project.CurrentProject.AldaVioConfiguration.TaskBoard.Columns);
            // Root items with children are left out of this check because they appear as row
            // headings, not as cards in a column.
            if (backlogItems.Excluding(backlogItems.RootItemsWithChildren).Any(b => b.IsIn(string.Empty)))
            {
                // Put at index 0 so the untyped column comes first in the headers and in every
                // row; GetColumnHeaders titles it with the warning-zone text and the unmappedItems
                // class.
                columns.Insert(0, new Column());
            }

            var typesAllowingChildren = this.configurationEngine.GetTypesAllowingChildrenOnSprintBacklog();
            // ToList runs the yield-based builder once here, so the view model holds finished rows
            // instead of a deferred sequence.
            var parentItemViewModels = this.GetParentItemsViewModels(columns, backlogItems, typesAllowingChildren).ToList();
            var otherWorkItems = this.GetOtherWorkItems(columns, backlogItems, typesAllowingChildren).ToList();

            var viewModel = new ParentItemsViewModel
            {
                ColumnHeaders = GetColumnHeaders(columns),
                ParentItems = parentItemViewModels,
                OtherWorkItems = otherWorkItems,
                WidthCssClass = $"columnCount{columns.Count}"
            };
            // Width class uses the count after any insert, e.g. three configured columns plus the
            // untyped one give "columnCount4".
            return viewModel;
        }

        protected ColumnHeadersViewModel GetColumnHeaders(Columns columns)
        {
            return new ColumnHeadersViewModel(columns.Select(c => new ColumnHeaderViewModel
            {
                Title = string.IsNullOrEmpty(c.ColumnType) ? Domain.Properties.Resources.TaskBoardWarningZone : c.ColumnType,
                ColumnType = c.ColumnType,
                UnmappedItemsCssClass = string.IsNullOrEmpty(c.ColumnType) ? "unmappedItems" : string.Empty
            }));
        }

        private IEnumerable<ColumnViewModel> GetOtherWorkItems(Columns columns, BacklogItems backlogItems, List<string> typesAllowingChildren)
        {
            // Items with no parent and no descendants form the last row, laid out across the same
            // columns as the parent rows.
            var orphans = backlogItems.OrphansWithoutDescendants;
            return columnPresenter.GetColumnsViewModels(columns, orphans, typesAllowingChildren);
        }

        /// <summary>
        /// Yields rows lazily; every row reuses the same columns and allowed-types list.
        /// </summary>
        private IEnumerable<ParentItemViewModel> GetParentItemsViewModels(Columns columns, BacklogItems backlogItems, List<string> typesAllowingChildren)
        {
            var rootItems = backlogItems.RootItemsWithChildren;
            foreach (var backlogItem in rootItems)
            {
                var backlogItemViewModel = this.backlogItemPresenter.GetBacklogItemViewModel(backlogItem);
                // Only this root's descendants are distributed over the columns, so each card
                // lands in the row of its own root.
                var columnsViewModels = this.columnPresenter.GetColumnsViewModels(columns, backlogItems.GetDescendents(backlogItem.Id), typesAllowingChildren);

                // The template names are fetched from the repository and sorted alphabetically
                // again for each row.
                yield return new ParentItemViewModel
                {
                    BacklogItem = backlogItemViewModel,
                    Columns = columnsViewModels.ToList(),
                    AllowsChildren = typesAllowingChildren.Contains(backlogItem.BacklogItemType.Name),
                    CanDelete = this.configurationEngine.CanBeDeleted(backlogItem),
                    WorkItemType = backlogItem.BacklogItemType.Name,
                    State = backlogItem.State,
                    DoneCssClass = backlogItem.IsNotDone ? string.Empty : "workItemDone",
                    ExpandCollapseCssClass = this.GetExpandCollapseCssClass(backlogItem),
                    ChildItemTemplates = backlogItemTemplateRepository.Get(this.applicationContext.Project.CurrentProject.Name).Select(x => x.Name).OrderBy(x => x).ToList()
                };
            }
        }

        private string GetExpandCollapseCssClass(IBacklogItem backlogItem)
        {
            var parentState = applicationContext.View.TaskBoardParentsView.GetParentState(backlogItem);
            // Any state other than Expanded renders the row as collapsed.
            return parentState == ParentState.Expanded ? "expanded" : "collapsed";
        }
    }
}
