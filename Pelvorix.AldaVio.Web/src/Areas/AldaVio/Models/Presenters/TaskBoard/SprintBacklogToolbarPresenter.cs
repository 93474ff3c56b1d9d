/*
 * Fills a task board toolbar's column headers from the current project's configured task board
 * columns, leaving all other toolbar behaviour and the injected repositories to the base
 * presenter.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.TaskBoard
{
    using System.Linq;

    using Pelvorix.AldaVio.Domain.Models.Context;
    using Pelvorix.AldaVio.Domain.Repositories;
    using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.TaskBoard;

    public class SprintBacklogToolbarPresenter : ToolbarPresenterBase, ISprintBacklogToolbarPresenter
    {
        /// <summary>
        /// Adds no dependencies of its own; every argument is passed unchanged to the base
        /// presenter.
        /// </summary>
        public SprintBacklogToolbarPresenter(
            IApplicationContext applicationContext,
            IBacklogRepository backlogRepository,
            IAreaRepository areaRepository,
            IUserRepository userRepository)
            : base(applicationContext, backlogRepository, areaRepository, userRepository)
        {
        }

        /// <summary>
        /// Appends to the existing header list instead of replacing it, so any headers already
        /// present stay in front.
        /// </summary>
        protected override void PopulateColumnHeaders(ToolbarViewModel toolbarViewModel)
        {
            // One header per configured column, in configuration order; Title and ColumnType both
            // take the column's ColumnType, so the displayed title is the type value itself.
            toolbarViewModel.ColumnHeaders.AddRange(
                applicationContext.Project.CurrentProject.AldaVioConfiguration.TaskBoard.Columns.Select(c => new ColumnHeaderViewModel
                                                                                                                   {
                                                                                                                       Title = c.ColumnType,
                                                                                                                       ColumnType = c.ColumnType,
                                                                                                                   })); 
        }
    }
}
