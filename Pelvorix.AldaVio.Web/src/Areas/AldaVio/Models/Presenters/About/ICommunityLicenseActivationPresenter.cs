/*
 * Declares how a community license activation view model is built from a project name and a team
 * name.
 */
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.About;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.About
{
    public interface ICommunityLicenseActivationPresenter
    {
        CommunityLicenseActivationViewModel GetCommunityLicenseActivationViewModel(string project, string team);
    }
}
