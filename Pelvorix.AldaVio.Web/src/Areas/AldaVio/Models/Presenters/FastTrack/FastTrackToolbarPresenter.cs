/*
 * Supplies the toolbar's column headers from the fast track configuration. All other toolbar
 * building is left to the base class, which receives the application context and the backlog, area
 * and user repositories passed through the constructor.
 */
using System.Linq;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.TaskBoard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.FastTrack
{
    public class FastTrackToolbarPresenter : ToolbarPresenterBase, IFastTrackToolbarPresenter
    {
        private readonly IFastTrackConfigurationRepository fastTrackColumnRepository;

        public FastTrackToolbarPresenter(IApplicationContext applicationContext, IBacklogRepository backlogRepository, IAreaRepository areaRepository, IUserRepository userRepository, IFastTrackConfigurationRepository fastTrackColumnRepository) : base(applicationContext, backlogRepository, areaRepository, userRepository)
        {
            this.fastTrackColumnRepository = fastTrackColumnRepository;
        }

        /// <summary>
        /// Appends one header per configured column, in configuration order. The column name fills
        /// both Title and ColumnType, and the column's minimum and maximum limits become the
        /// header's item bounds. AddRange appends, so headers already in the list stay ahead of
        /// these.
        /// </summary>
        protected override void PopulateColumnHeaders(ToolbarViewModel toolbarViewModel)
        {
            toolbarViewModel.ColumnHeaders.AddRange(fastTrackColumnRepository.GetFastTrackConfiguration().Columns.Select(fastTrackColumn => new ColumnHeaderViewModel() { Title = fastTrackColumn.Name, ColumnType = fastTrackColumn.Name, MinimumItems = fastTrackColumn.MinimumLimit, MaximumItems = fastTrackColumn.MaximumLimit }));
        }
    }
}
