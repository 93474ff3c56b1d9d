using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Core.Tfs.Common;
using Pelvorix.AldaVio.Domain.Core.Tfs;

namespace Pelvorix.AldaVio.Core.Tfs.Adapter
{
    using Project = Microsoft.TeamFoundation.WorkItemTracking.Client.Project;

    /// <summary>
    /// Reads work item types and their fields from the projects of the store the provider hands
    /// out.
    /// </summary>
    public class Tfs2013FieldDefinitionDao : IFieldDefinitionDao
    {
        private readonly IWorkItemStoreProvider storeProvider;

        public Tfs2013FieldDefinitionDao(IWorkItemStoreProvider storeProvider)
        {
            this.storeProvider = storeProvider;
        }

        public IEnumerable<IWorkItemTypeDefinition> GetTypeDefinitions(Guid projectGuid)
        {
            // ToList builds the definitions before returning, so callers get a fixed list.
            return GetProject(projectGuid).WorkItemTypes
                .Select(type => (IWorkItemTypeDefinition)new Tfs2013WorkItemTypeDefinition(type))
                .ToList();
        }

        public IWorkItemTypeDefinition GetTypeDefinition(Guid projectGuid, string workItemType)
        {
            // The project is found by guid, which throws ArgumentException when no project has
            // that guid.
            return new Tfs2013WorkItemTypeDefinition(GetProject(projectGuid).WorkItemTypes[workItemType]);
        }

        public IWorkItemTypeDefinition GetTypeDefinition(string projectName, string workItemType)
        {
            return new Tfs2013WorkItemTypeDefinition(GetProject(projectName).WorkItemTypes[workItemType]);
        }

        public IList<WorkItemFieldDefinition> GetWorkItemFieldDefinitions(string projectName, string workItemType)
        {
            return GetProject(projectName).WorkItemTypes[workItemType].FieldDefinitions
                .Select(field => new WorkItemFieldDefinition
                {
                    Name = field.Name,
                    ReferenceName = field.ReferenceName,
                    Type = (WorkItemFieldType)Enum.Parse(typeof(WorkItemFieldType), field.FieldType.ToString())
                })
                .ToList();
        }

        /// <summary>
        /// Throws ArgumentException when no project has the guid.
        /// </summary>
        private Project GetProject(Guid projectGuid)
        {
            // Every project in the store is scanned and compared by Guid.
            var project = storeProvider.GetWorkItemStore().Projects.Cast<Project>().FirstOrDefault(p => p.Guid == projectGuid);
            if (project == null)
                throw new ArgumentException("No project has the id " + projectGuid + ".", "projectGuid");
            return project;
        }

        private Project GetProject(string projectName)
        {
            // This overload makes no check of its own, unlike the guid overload. A missing name is
            // left to the collection's indexer.
            return storeProvider.GetWorkItemStore().Projects[projectName];
        }
    }
}
