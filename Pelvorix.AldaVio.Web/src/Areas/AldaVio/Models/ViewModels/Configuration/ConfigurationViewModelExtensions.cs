using System.Linq;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.PlanningBoard;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Configuration
{
    public static class ConfigurationViewModelExtensions
    {
        /// <summary>
        /// Each file is validated against the project before its validity and message are read;
        /// the file whose name the project's configuration carries is the applied one.
        /// </summary>
        public static ConfigurationViewModel ToConfigurationViewModel(this AldaVioConfigurations configurations, IProject project, int selectedTab, bool enabledFastTrack, LicensingViewModel licensingViewModel)
        {
            return new ConfigurationViewModel
            {
                ConfigurationFiles = configurations.Select(configuration => new ConfigurationFileViewModel
                {
                    Valid = configuration.Validate(project),
                    Name = configuration.Name,
                    Message = configuration.ValidationMessage,
                    Applied = configuration.Name == project.AldaVioConfiguration.Name
                }).ToList(),
                SelectedTab = selectedTab,
                EnabledFastTrack = enabledFastTrack,
                LicensingViewModel = licensingViewModel
            };
        }
    }
}
