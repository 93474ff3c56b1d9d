/*
 * Reads work item type definitions of a project, by project Guid or name, and the field
 * definitions of one type.
 */
namespace Pelvorix.AldaVio.Core.Tfs
{
    using System;
    using System.Collections.Generic;
    using Tfs.Adapter;

    public interface IFieldDefinitionDao
    {
        IEnumerable<IWorkItemTypeDefinition> GetTypeDefinitions(Guid projectGuid);
        IWorkItemTypeDefinition GetTypeDefinition(Guid projectGuid, string workItemType);
        IWorkItemTypeDefinition GetTypeDefinition(string projectName, string workItemType);
        /// <summary>
        /// Only this call returns field definitions, and only by project name.
        /// </summary>
        IList<WorkItemFieldDefinition> GetWorkItemFieldDefinitions(string projectName, string workItemType);
    }
}
