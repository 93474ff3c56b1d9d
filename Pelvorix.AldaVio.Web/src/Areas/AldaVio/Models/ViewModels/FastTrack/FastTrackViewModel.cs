using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.FastTrack
{
    /// <summary>
    /// The custom board page; its cards are loaded separately.
    /// </summary>
    public class FastTrackViewModel
    {
        public BacklogItemConfigurationViewModel BacklogItemConfiguration { get; set; }
        public UserSettingsViewModel UserSettings { get; set; }
        /// <summary>
        /// Qualified with TaskBoard because the imported ProductBacklog namespace also declares a
        /// ToolbarViewModel.
        /// </summary>
        public TaskBoard.ToolbarViewModel ToolbarViewModel { get; set; }
        public CustomSelectionViewModel CustomSelectionViewModel { get; set; }
        public LicensingViewModel LicensingViewModel { get; set; }
        public SprintGoalViewModel SprintGoalViewModel { get; set; }
    }
}
