using System;
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Core.Configuration;

namespace Pelvorix.AldaVio.Core.Daily
{
    /// <summary>
    /// The display configuration (colour) of each work item type of a project.
    /// </summary>
    public class WorkItemDisplayConfigurationService
    {
        private readonly IProjectConfigurationService projectConfigurationService;

        public WorkItemDisplayConfigurationService(IProjectConfigurationService projectConfigurationService)
        {
            this.projectConfigurationService = projectConfigurationService;
        }

        public IEnumerable<WorkItemDisplayConfiguration> GetWorkItemDisplayConfigurations(Guid projectGuid)
        {
            // No team id is passed, so the default empty one applies. Only the values are
            // returned; the type-name keys are dropped.
            return projectConfigurationService.GetProjectCardConfigurations(projectGuid).Values.ToList();
        }
    }
}
