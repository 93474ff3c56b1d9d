using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.Tfs.Adapter;

namespace Pelvorix.AldaVio.Core.Tfs
{
    /// <summary>
    /// Keeps each answer of the wrapped service until ClearCache; a template change must be
    /// followed by ClearCache to be seen.
    /// </summary>
    public class CachedWorkItemDefinitionService : IWorkItemDefinitionService
    {
        private readonly WorkItemDefinitionService service;
        /// <summary>
        /// One cache serves every kind of answer. The key's leading kind keeps answers of different
        /// types apart, which the cast in Get relies on.
        /// </summary>
        private readonly ConcurrentDictionary<string, object> cache = new ConcurrentDictionary<string, object>();

        public CachedWorkItemDefinitionService(WorkItemDefinitionService service)
        {
            this.service = service;
        }

        public IEnumerable<IWorkItemTypeDefinition> GetTypeDefinitions(Guid projectGuid)
        {
            // ToList caches a finished list, so a lazy sequence is not re-run for every caller.
            return Get("types|" + projectGuid, () => service.GetTypeDefinitions(projectGuid).ToList());
        }

        public IWorkItemTypeDefinition GetTypeDefinition(Guid projectGuid, string workItemType)
        {
            return Get("type|" + projectGuid + "|" + workItemType, () => service.GetTypeDefinition(projectGuid, workItemType));
        }

        public IWorkItemTypeDefinition GetTypeDefinition(string projectName, string workItemType)
        {
            return Get("type|" + projectName + "|" + workItemType, () => service.GetTypeDefinition(projectName, workItemType));
        }

        public IList<WorkItemFieldDefinition> GetWorkItemFieldDefinitions(string projectName, string workItemType)
        {
            return Get("fields|" + projectName + "|" + workItemType, () => service.GetWorkItemFieldDefinitions(projectName, workItemType));
        }

        public IEnumerable<string> GetStates(string workItemType, ProjectConfiguration projectConfiguration)
        {
            // Only the type definition is cached. The allowed states are worked out from the
            // configuration on each call.
            return GetTypeDefinition(projectConfiguration.ProjectName, workItemType).GetAllowedStates(projectConfiguration);
        }

        public IEnumerable<WorkItemFieldDefinition> GetConfigurableFields(string workItemType, ProjectConfiguration projectConfiguration)
        {
            // Only ProjectName is taken from the configuration, so the cached fields are shared by
            // every configuration of that project.
            return GetWorkItemFieldDefinitions(projectConfiguration.ProjectName, workItemType);
        }

        public Dictionary<string, IList<string>> GetTransitions(string workItemType, string projectName)
        {
            return Get("transitions|" + projectName + "|" + workItemType, () => service.GetTransitions(workItemType, projectName));
        }

        public void ClearCache()
        {
            // Both layers are cleared, so the next call reads through to the dao.
            cache.Clear();
            service.ClearCache();
        }

        private T Get<T>(string key, Func<T> load)
        {
            // Under concurrency GetOrAdd may run load more than once for a key, but only one
            // result is kept. A load that throws adds nothing, and a null result is cached like
            // any other.
            return (T)cache.GetOrAdd(key, k => load());
        }
    }
}
