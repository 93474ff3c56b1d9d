using System;
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.Tfs.Adapter;

namespace Pelvorix.AldaVio.Core.Tfs
{
    /// <summary>
    /// Answers from the type definitions as the field definition dao reads them, on every call.
    /// </summary>
    public class WorkItemDefinitionService : IWorkItemDefinitionService
    {
        private readonly IFieldDefinitionDao fieldDefinitionDao;

        public WorkItemDefinitionService(IFieldDefinitionDao fieldDefinitionDao)
        {
            this.fieldDefinitionDao = fieldDefinitionDao;
        }

        public IEnumerable<IWorkItemTypeDefinition> GetTypeDefinitions(Guid projectGuid)
        {
            // Each call goes straight to the dao with nothing kept.
            // CachedWorkItemDefinitionService wraps this class for caching.
            return fieldDefinitionDao.GetTypeDefinitions(projectGuid);
        }

        public IWorkItemTypeDefinition GetTypeDefinition(Guid projectGuid, string workItemType)
        {
            return fieldDefinitionDao.GetTypeDefinition(projectGuid, workItemType);
        }

        public IWorkItemTypeDefinition GetTypeDefinition(string projectName, string workItemType)
        {
            return fieldDefinitionDao.GetTypeDefinition(projectName, workItemType);
        }

        public IList<WorkItemFieldDefinition> GetWorkItemFieldDefinitions(string projectName, string workItemType)
        {
            return fieldDefinitionDao.GetWorkItemFieldDefinitions(projectName, workItemType);
        }

        public IEnumerable<string> GetStates(string workItemType, ProjectConfiguration projectConfiguration)
        {
            // The states depend on the configuration as well as on the type.
            return GetTypeDefinition(projectConfiguration.ProjectName, workItemType).GetAllowedStates(projectConfiguration);
        }

        public IEnumerable<WorkItemFieldDefinition> GetConfigurableFields(string workItemType, ProjectConfiguration projectConfiguration)
        {
            return GetWorkItemFieldDefinitions(projectConfiguration.ProjectName, workItemType);
        }

        /// <summary>
        /// Turns the type's origin states round: for each state, the states it can move to.
        /// </summary>
        public Dictionary<string, IList<string>> GetTransitions(string workItemType, string projectName)
        {
            // The definition gives, for each target state, its origin states. For example, Active
            // <- New, Resolved and Closed <- Resolved become New -> Active, and Resolved ->
            // Active, Closed. A state with no way out gets no key.
            var result = new Dictionary<string, IList<string>>();
            foreach (var target in GetTypeDefinition(projectName, workItemType).GetAllowedTransitionOriginStates())
            {
                // Distinct keeps a repeated origin from adding the same target twice under that
                // origin.
                foreach (var origin in target.Value.Distinct())
                {
                    IList<string> targets;
                    if (!result.TryGetValue(origin, out targets))
                    {
                        targets = new List<string>();
                        result.Add(origin, targets);
                    }
                    targets.Add(target.Key);
                }
            }
            return result;
        }

        /// <summary>
        /// Nothing is kept here; every call reads the server again.
        /// </summary>
        public void ClearCache()
        {
        }
    }
}
