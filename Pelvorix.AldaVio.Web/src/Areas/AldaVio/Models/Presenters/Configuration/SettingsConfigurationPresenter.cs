/*
 * Builds the settings configuration view model from the application context. The retain-selection
 * flag comes from the current user's settings, and the two dashboard sunset graph upper bounds
 * come from the project settings. Nothing is cached, so each call reads the context afresh.
 */
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Configuration;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Configuration
{
    public class SettingsConfigurationPresenter : ISettingsConfigurationPresenter
    {
        private readonly IApplicationContext applicationContext;

        public SettingsConfigurationPresenter(IApplicationContext applicationContext)
        {
            this.applicationContext = applicationContext;
        }

        public SettingsConfigurationViewModel GetSettingsConfigurationViewModel()
        {
            var settings = this.applicationContext.UserSettings;
            return new SettingsConfigurationViewModel
            {
                RetainSelectionAcrossBoards = settings.RetainSelectionAcrossBoards,
                DashboardSunsetGraphOptionalUpperBound = this.applicationContext.ProjectSettings.DashboardSunsetGraphOptionalUpperBound,
                DashboardSunsetGraphImportantUpperBound =
                this.applicationContext.ProjectSettings.DashboardSunsetGraphImportantUpperBound
            };
        }
    }
}
