/*
 * Copies the quick-add visibility from the view context and the product backlog preferences from
 * user settings into a view model. Tree orientation and grouping are cast from their enums to int,
 * and the welcome-dialog flag is copied as is.
 */
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Services.Configuration.Types;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters
{
  public class UserSettingsPresenter : IUserSettingsPresenter
  {
    private readonly IApplicationContext applicationContext;

    public UserSettingsPresenter(IApplicationContext applicationContext)
    {
      this.applicationContext = applicationContext;
    }

    public UserSettingsViewModel GetUserSettingsViewModel()
    {
      return new UserSettingsViewModel
      {
        QuickAddVisibleState = applicationContext.View.QuickAddVisibleState,
        SelectedTreeOrientation = (int)applicationContext.UserSettings.ProductBacklogTreeOrientation,
        SelectedTreeGrouping = (int)applicationContext.UserSettings.ProductBacklogTreeGrouping,
        ShowWelcomeDialog = applicationContext.UserSettings.ProductBacklogShowWelcomeDialog
      };
    }
  }
}
