/*
 * Runs four readiness checks for fast track against the current project and reports each as true
 * or false. GetAllTestResults calls each check in enum order and stores its result under the
 * matching FastTrackConfigurationTest key, so a returned dictionary holds all four entries. The
 * checks draw on the backlog repository, the configuration engine, the project's AldaVio
 * configuration and the stored fast-track columns.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services.Configuration;

namespace Pelvorix.AldaVio.Domain.Services.FastTrack
{
    public class FastTrackConfigurationValidator : IFastTrackConfigurationValidator
    {
        private IApplicationContext applicationContext;
        private IBacklogRepository backlogRepository;
        private IConfigurationEngine configurationEngine;
        private IFastTrackConfigurationRepository fastTrackConfigurationRepository;

        public FastTrackConfigurationValidator(IApplicationContext applicationContext,
            IBacklogRepository backlogRepository,
            IConfigurationEngine configurationEngine,
            IFastTrackConfigurationRepository fastTrackConfigurationRepository)
        {
            this.applicationContext = applicationContext;
            this.backlogRepository = backlogRepository;
            this.configurationEngine = configurationEngine;
            this.fastTrackConfigurationRepository = fastTrackConfigurationRepository;
        }

        public Dictionary<FastTrackConfigurationTest, bool> GetAllTestResults()
        {
            var testsResults = new Dictionary<FastTrackConfigurationTest, bool>();

            // The checks run one after another with no exception handling, so an exception in any
            // check escapes and no partial dictionary is returned.
            testsResults[FastTrackConfigurationTest.IterationSelected] = IsIterationSelected();
            testsResults[FastTrackConfigurationTest.WorkItemTypeFastTrackFieldDefined] = DoWorkItemsTypesSupportFastTrack();
            testsResults[FastTrackConfigurationTest.ConfigurationMappingFileFastTrackFieldDefined] = IsConfigurationMappingFileFastTrackFieldDefined();
            testsResults[FastTrackConfigurationTest.FastTrackColumnsDefined] = AreAnyFastTrackColumnDefined();

            return testsResults;
        }

        public bool IsIterationSelected()
        {
            // A non-null fast-track backlog for the current project counts as an iteration being
            // selected.
            return backlogRepository.GetFastTrackBacklog(applicationContext.Project.CurrentProject) != null;
        }

        public bool DoWorkItemsTypesSupportFastTrack()
        {
            var workItemTypes = configurationEngine.GetWorkItemTypesThatSupportsFastTrack();
            return workItemTypes.Count != 0;
        }

        public bool IsConfigurationMappingFileFastTrackFieldDefined()
        {
            return !applicationContext.Project.CurrentProject.AldaVioConfiguration.Features.FastTrackField.IsEmpty;
        }

        public bool AreAnyFastTrackColumnDefined()
        {
            // This goes through the repository read, so a failed license check, a missing stored
            // value or unreadable XML all report false here.
            return fastTrackConfigurationRepository.GetFastTrackConfiguration().Columns.Count != 0;
        }
    }
}
