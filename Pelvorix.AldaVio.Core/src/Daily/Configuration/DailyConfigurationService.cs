using System.Linq;
using Pelvorix.AldaVio.Core.Configuration;

namespace Pelvorix.AldaVio.Core.Daily.Configuration
{
    /// <summary>
    /// Gives the team's saved configuration, or one built from the project's template statuses:
    /// the first state of each type is to do, the done states are done (the last state for a type
    /// the project gives no done states), the others in progress.
    /// </summary>
    public class DailyConfigurationService : IDailyConfigurationService
    {
        private readonly IDailyConfigurationRepository repository;
        private readonly IDailyTfsTemplateService templateService;
        private readonly IProjectConfigurationService projectConfigurationService;

        public DailyConfigurationService(IDailyConfigurationRepository repository, IDailyTfsTemplateService templateService,
            IProjectConfigurationService projectConfigurationService)
        {
            this.repository = repository;
            this.templateService = templateService;
            this.projectConfigurationService = projectConfigurationService;
        }

        public DailyConfiguration GetConfiguration(string projectName)
        {
            return repository.Get() ?? BuildDefault(projectName);
        }

        public void SaveConfiguration(DailyConfiguration dailyConfiguration)
        {
            repository.Save(dailyConfiguration);
        }

        /// <summary>
        /// A state shared by several types keeps the section given by the first type listed.
        /// </summary>
        private DailyConfiguration BuildDefault(string projectName)
        {
            var projectConfiguration = projectConfigurationService.GetProjectConfiguration(projectName);
            var configuration = new DailyConfiguration();

            foreach (var statuses in templateService.GetTemplateStatuses(projectName).GroupBy(s => s.WorkItemType))
            {
                var firstState = statuses.First().State;
                var lastState = statuses.Last().State;
                var hasDoneStates = projectConfiguration.DoneStates.ContainsKey(statuses.Key);
                foreach (var status in statuses.Where(s => !configuration.StateSections.ContainsKey(s.State)))
                {
                    string section;
                    if (hasDoneStates ? projectConfiguration.IsDone(status.WorkItemType, status.State) : status.State == lastState)
                        section = DailyConfiguration.Done;
                    else if (status.State == firstState)
                        section = DailyConfiguration.ToDo;
                    else
                        section = DailyConfiguration.InProgress;

                    configuration.StateSections[status.State] = section;
                }
            }

            return configuration;
        }
    }
}
