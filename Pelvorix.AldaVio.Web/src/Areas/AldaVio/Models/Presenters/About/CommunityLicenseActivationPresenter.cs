/*
 * Builds the community license activation view model by copying the given project and team names
 * into it, with no other lookups.
 */
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.About;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.About
{
    public class CommunityLicenseActivationPresenter : ICommunityLicenseActivationPresenter
    {
        public CommunityLicenseActivationViewModel GetCommunityLicenseActivationViewModel(string project, string team)
        {
            return new CommunityLicenseActivationViewModel { Project = project, Team = team };
        }
    }
}
