/*
 * Builds the settings configuration view model; it takes no input.
 */
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Configuration;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Configuration
{
    public interface ISettingsConfigurationPresenter
    {
        SettingsConfigurationViewModel GetSettingsConfigurationViewModel();
    }
}
