/*
 * Declares a contract that maps the outcomes of fast track configuration tests to an
 * incomplete-configuration view model.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.FastTrack
{
    using System.Collections.Generic;
    using System.Web.Mvc;
    using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.FastTrack;
    using Pelvorix.AldaVio.Domain.Services.FastTrack;

    public interface IIncompleteConfigurationPresenter
    {
        /// <summary>
        /// Each dictionary entry pairs a test with its boolean outcome, and an MVC UrlHelper is
        /// passed in alongside.
        /// </summary>
        IncompleteConfigurationViewModel GetIncompleteConfigurationModel(Dictionary<FastTrackConfigurationTest, bool> testResults, UrlHelper urlHelper);
    }
}
