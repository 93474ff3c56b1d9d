using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog
{
    /// <summary>
    /// The product backlog page; its backlog content starts empty and is loaded page by page.
    /// </summary>
    public class ProductBacklogViewModel
    {
        public BacklogItemConfigurationViewModel BacklogItemConfiguration { get; set; }
        public UserSettingsViewModel UserSettings { get; set; }
        public ToolbarViewModel ToolbarViewModel { get; set; }
        public SidePanelViewModel SidePanelViewModel { get; set; }
        public ProductBacklogView ProductBacklogView { get; set; }
        public LicensingViewModel LicensingViewModel { get; set; }
        public SprintGoalViewModel SprintGoalViewModel { get; set; }
        public BacklogContentViewModel BacklogContentViewModel { get; set; }
    }
}
