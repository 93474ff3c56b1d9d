using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.TaskBoard
{
    /// <summary>
    /// The sprint task board page; its cards are loaded separately.
    /// </summary>
    public class TaskBoardViewModel
    {
        public BacklogItemConfigurationViewModel BacklogItemConfiguration { get; set; }
        public UserSettingsViewModel UserSettings { get; set; }
        /// <summary>
        /// Resolves to the TaskBoard ToolbarViewModel. Types in the enclosing namespace win over
        /// the ProductBacklog type brought in by the using directive.
        /// </summary>
        public ToolbarViewModel ToolbarViewModel { get; set; }
        public LicensingViewModel LicensingViewModel { get; set; }
        public SprintGoalViewModel SprintGoalViewModel { get; set; }
    }
}
