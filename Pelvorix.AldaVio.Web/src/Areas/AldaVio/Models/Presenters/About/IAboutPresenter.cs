/*
 * Presents the about page: the about view model and feature license list from a TFS web context,
 * and a license message view model for a feature id.
 */
using Microsoft.TeamFoundation.Server.WebAccess;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.About;
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.About
{
    public interface IAboutPresenter
    {
        AboutViewModel GetAboutViewModel(TfsWebContext tfsWebContext);
        LicenseMessageViewModel GetLicenseMessageViewModel(string featureId);
        List<FeatureLicenseViewModel> GetFeatureLicenses(TfsWebContext tfsWebContext);
    }
}
