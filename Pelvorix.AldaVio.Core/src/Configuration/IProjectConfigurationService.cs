/*
 * Reads a project's configuration by Guid or by name, and its card display settings keyed by
 * string; teamId is a string that defaults to empty.
 */
namespace Pelvorix.AldaVio.Core.Configuration
{
    using System;
    using System.Collections.Generic;
    using Configuration;

    public interface IProjectConfigurationService
    {
        ProjectConfiguration GetProjectConfiguration(Guid projectGuid, string teamId = "");
        ProjectConfiguration GetProjectConfiguration(string projectName, string teamId = "");
        Dictionary<string, WorkItemDisplayConfiguration> GetProjectCardConfigurations(Guid projectGuid, string teamId = "");
    }
}
