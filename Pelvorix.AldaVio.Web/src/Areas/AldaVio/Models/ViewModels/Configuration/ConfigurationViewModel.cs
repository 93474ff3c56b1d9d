using System.Collections.Generic;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.PlanningBoard;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Configuration
{
    /// <summary>
    /// The configuration page: the configuration files and the tab to open. The custom boards tab
    /// is offered only when EnabledFastTrack is set.
    /// </summary>
    public class ConfigurationViewModel
    {
        public List<ConfigurationFileViewModel> ConfigurationFiles { get; set; }

        public int SelectedTab { get; set; }

        public bool EnabledFastTrack { get; set; }

        public LicensingViewModel LicensingViewModel { get; set; }
    }
}
