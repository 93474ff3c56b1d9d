/*
 * Type and field definition lookups, plus states, configurable fields and transitions per work
 * item type, and a ClearCache call.
 */
namespace Pelvorix.AldaVio.Core.Tfs
{
    using System;
    using System.Collections.Generic;
    using Configuration;
    using Tfs.Adapter;

    public interface IWorkItemDefinitionService
    {
        IEnumerable<IWorkItemTypeDefinition> GetTypeDefinitions(Guid projectGuid);
        IWorkItemTypeDefinition GetTypeDefinition(Guid projectGuid, string workItemType);
        IWorkItemTypeDefinition GetTypeDefinition(string projectName, string workItemType);

        IList<WorkItemFieldDefinition> GetWorkItemFieldDefinitions(string projectName, string workItemType);

        /// <summary>
        /// States and configurable fields depend on the project configuration passed in, while
        /// transitions are looked up by project name.
        /// </summary>
        IEnumerable<string> GetStates(string workItemType, ProjectConfiguration projectConfiguration);
        IEnumerable<WorkItemFieldDefinition> GetConfigurableFields(string workItemType, ProjectConfiguration projectConfiguration);
        /// <summary>
        /// Maps a string key to a list of strings.
        /// </summary>
        Dictionary<string, IList<string>> GetTransitions(string workItemType, string projectName);
        void ClearCache();
    }
}
