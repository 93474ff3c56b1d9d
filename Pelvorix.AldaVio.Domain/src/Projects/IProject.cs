/*
 * Describes a project as the rest of the domain sees it: read-only identity values (integer id,
 * name, URI, GUID), its AldaVio configuration, and a team field configuration. It answers yes/no
 * queries about which work item types, fields, field data types and workflow states the project
 * has. It also lists or filters work item types, creates a backlog item of a named type, resolves
 * node URIs and adds fields to a work item type.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using System;
using System.Collections.Generic;

#nullable enable
namespace Pelvorix.AldaVio.Domain.Projects
{
    public interface IProject
    {
        int Id { get; }

        string Name { get; }

        Uri Uri { get; }

        AldaVioConfiguration AldaVioConfiguration { get; }

        /// <summary>
        /// This is the only settable member, so the team field configuration can be replaced after
        /// the project object is built.
        /// </summary>
        TeamFieldConfiguration TeamFieldConfiguration { get; set; }

        Guid Guid { get; }

        bool ContainsType(string typeName);

        bool ContainsField(string fieldName);

        bool ContainsField(string fieldName, bool collectionLevel);

        bool ContainsField(string fieldName, string typeName);

        bool AllowsStateFor(string state, string typeName);

        bool IsDateTime(string fieldName);

        bool IsDateTime(string fieldName, string typeName);

        bool IsNumeric(string fieldName);

        bool IsNumeric(string fieldName, string typeName);

        bool IsString(string fieldName);

        List<string> GetVisibleWorkItemTypes();

        /// <summary>
        /// Same list as the parameterless overload, minus the type names passed in.
        /// </summary>
        List<string> GetVisibleWorkItemTypes(IEnumerable<string> excludedTypes);

        IBacklogItem CreateBacklogItem(string typeName);

        IEnumerable<string> GetWorkItemTypesWithField(string field);

        List<string> GetWorkflowStatesFor(string workItemTypeName);

        string GetNodeUri(int rootNodeId, int nodeId);

        void AddFastTrackFieldToWorkItemType(string fastTrackField, string workItemType);

        void AddFieldToWorkItemType(string workItemType, string referenceName, string name, string fieldType);

        IEnumerable<string> GetInvisibleWorkItemTypesWithField(string fieldName);

        bool ExistsUnder(int rootId, int iterationId);
    }
}
