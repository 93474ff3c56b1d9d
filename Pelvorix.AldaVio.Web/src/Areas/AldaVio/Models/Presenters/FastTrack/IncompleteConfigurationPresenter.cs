/*
 * Turns the outcome of fast track configuration checks into a view model that lists one localized
 * error message per failed check. The messages for a missing iteration and for missing columns
 * embed a URL to the Configuration controller's IndexWithTab action with selectedTab set to 1, so
 * the user can reach the settings that need changing.
 */
using System.Collections.Generic;
using System.Web.Mvc;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services.FastTrack;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.FastTrack;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.FastTrack
{
    public class IncompleteConfigurationPresenter : IIncompleteConfigurationPresenter
    {
        private IApplicationContext applicationContext;
        private IBacklogRepository backlogRepository;

        public IncompleteConfigurationPresenter(IApplicationContext applicationContext, IBacklogRepository backlogRepository)
        {
            this.applicationContext = applicationContext;
            this.backlogRepository = backlogRepository;
        }

        /// <summary>
        /// Each of the four test keys read here must be present in testResults, or the dictionary
        /// indexer throws KeyNotFoundException. Messages are added in a fixed order, and an empty
        /// list results when every check passed.
        /// </summary>
        public IncompleteConfigurationViewModel GetIncompleteConfigurationModel(Dictionary<FastTrackConfigurationTest, bool> testResults, UrlHelper urlHelper)
        {
            var errorMessages = new List<string>();

            if (!testResults[FastTrackConfigurationTest.ConfigurationMappingFileFastTrackFieldDefined])
            {
                errorMessages.Add(Resources.ConfigurationMappingFileFastTrackFieldNotDefined);
            }
            // The work item type check is reported only when the mapping file check passed, so a
            // missing mapping field produces one message instead of two.
            if (testResults[FastTrackConfigurationTest.ConfigurationMappingFileFastTrackFieldDefined] && !testResults[FastTrackConfigurationTest.WorkItemTypeFastTrackFieldDefined])
            {
                errorMessages.Add(Resources.NoFastTrackStateFieldDefined);
            }
            if (!testResults[FastTrackConfigurationTest.IterationSelected])
            {
                // The resource text is a format string that takes the generated URL as its {0}
                // argument.
                var urlParsedMessage = string.Format(Resources.NoFastTrackIterationSelected, urlHelper.Action("IndexWithTab", "Configuration", new { selectedTab = 1 }));
                errorMessages.Add(urlParsedMessage);
            }
            if (!testResults[FastTrackConfigurationTest.FastTrackColumnsDefined])
            {
                var urlParsedMessage = string.Format(Resources.NoFastTrackColumnDefined, urlHelper.Action("IndexWithTab", "Configuration", new { selectedTab = 1 }));
                errorMessages.Add(urlParsedMessage);
            }

            return new IncompleteConfigurationViewModel() { ErrorMessages = errorMessages };
        }
    }
}
