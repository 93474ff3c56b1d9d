using System;
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.Tfs;

namespace Pelvorix.AldaVio.Core.Daily
{
    /// <summary>
    /// Reads the states of every work item type of the project, in the order the type lists them,
    /// without the hidden state.
    /// </summary>
    public class DailyTfsTemplateService : IDailyTfsTemplateService
    {
        private readonly IWorkItemDefinitionService workItemDefinitionService;
        private readonly IProjectDao projectDao;
        private readonly IProjectConfigurationService projectConfigurationService;

        public DailyTfsTemplateService(IWorkItemDefinitionService workItemDefinitionService, IProjectDao projectDao,
            IProjectConfigurationService projectConfigurationService)
        {
            this.workItemDefinitionService = workItemDefinitionService;
            this.projectDao = projectDao;
            this.projectConfigurationService = projectConfigurationService;
        }

        public IEnumerable<TemplateStatus> GetTemplateStatuses(string projectName)
        {
            var project = projectDao.GetProject(projectName);
            var projectConfiguration = projectConfigurationService.GetProjectConfiguration(projectName);

            // The project's Guid is held as text; text that is no guid throws FormatException
            // here.
            return workItemDefinitionService.GetTypeDefinitions(new Guid(project.Guid))
                .SelectMany(definition => definition.GetAllowedStates(projectConfiguration)
                    .Select(state => new TemplateStatus { WorkItemType = definition.Name, State = state }))
                .ToList();
        }
    }
}
