using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Core.Tfs;
using Pelvorix.AldaVio.Domain.Mappers;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Domain.Tfs;
using TfsProject = Microsoft.TeamFoundation.WorkItemTracking.Client.Project;

namespace Pelvorix.AldaVio.Domain.Projects
{
    /// <summary>
    /// A team project with the AldaVio configuration applied to it. Work item types and fields are
    /// read from the store of the current connection, so a field added to a type is seen at once.
    /// </summary>
    public class Project : IProject
    {
        private readonly IWorkItemStoreProvider workItemStoreProvider;

        public Project(TfsProject tfsProject, AldaVioConfiguration aldaVioConfiguration, IWorkItemStoreProvider workItemStoreProvider)
        {
            this.workItemStoreProvider = workItemStoreProvider;
            Id = tfsProject.Id;
            Name = tfsProject.Name;
            Uri = tfsProject.Uri;
            Guid = tfsProject.Guid;
            AldaVioConfiguration = aldaVioConfiguration;
        }

        public int Id { get; private set; }

        public string Name { get; private set; }

        public Uri Uri { get; private set; }

        public Guid Guid { get; private set; }

        public AldaVioConfiguration AldaVioConfiguration { get; private set; }

        public TeamFieldConfiguration TeamFieldConfiguration { get; set; }

        private TfsProject TfsProject
        {
            // The project is looked up in the store of the current connection on every access, and
            // nothing is cached. Every member that uses it pays for that lookup.
            get { return workItemStoreProvider.GetWorkItemStore().Projects.GetById(Id); }
        }

        private IEnumerable<WorkItemType> WorkItemTypes
        {
            get { return TfsProject.WorkItemTypes.Cast<WorkItemType>(); }
        }

        private FieldDefinition FindField(string fieldName, string typeName)
        {
            // A null type name searches every type. The field matches by reference name or display
            // name, and the first match wins, so type order decides which definition is checked.
            return WorkItemTypes.Where(t => typeName == null || t.Name == typeName)
                .SelectMany(t => t.FieldDefinitions.Cast<FieldDefinition>())
                .FirstOrDefault(f => f.ReferenceName == fieldName || f.Name == fieldName);
        }

        public bool ContainsType(string typeName)
        {
            return TfsProject.WorkItemTypes.Contains(typeName);
        }

        public bool ContainsField(string fieldName)
        {
            return FindField(fieldName, null) != null;
        }

        /// <summary>
        /// At collection level every project of the collection is searched for the field.
        /// </summary>
        public bool ContainsField(string fieldName, bool collectionLevel)
        {
            if (!collectionLevel)
                return ContainsField(fieldName);
            // This walks every type of every project in the collection.
            return workItemStoreProvider.GetWorkItemStore().Projects.Cast<TfsProject>()
                .SelectMany(p => p.WorkItemTypes.Cast<WorkItemType>())
                .Any(t => t.FieldDefinitions.Contains(fieldName));
        }

        public bool ContainsField(string fieldName, string typeName)
        {
            return ContainsType(typeName) && FindField(fieldName, typeName) != null;
        }

        public bool AllowsStateFor(string state, string typeName)
        {
            return GetWorkflowStatesFor(typeName).Contains(state);
        }

        public bool IsDateTime(string fieldName)
        {
            return IsOfType(FindField(fieldName, null), FieldType.DateTime);
        }

        public bool IsDateTime(string fieldName, string typeName)
        {
            return IsOfType(FindField(fieldName, typeName), FieldType.DateTime);
        }

        public bool IsNumeric(string fieldName)
        {
            // Integer and Double count as numeric. An unknown field gives false, as in the other
            // type checks.
            return IsOfType(FindField(fieldName, null), FieldType.Integer, FieldType.Double);
        }

        public bool IsNumeric(string fieldName, string typeName)
        {
            return IsOfType(FindField(fieldName, typeName), FieldType.Integer, FieldType.Double);
        }

        public bool IsString(string fieldName)
        {
            // String, PlainText and Html count as strings.
            return IsOfType(FindField(fieldName, null), FieldType.String, FieldType.PlainText, FieldType.Html);
        }

        private static bool IsOfType(FieldDefinition field, params FieldType[] types)
        {
            return field != null && types.Contains(field.FieldType);
        }

        public List<string> GetVisibleWorkItemTypes()
        {
            return GetVisibleWorkItemTypes(Enumerable.Empty<string>());
        }

        /// <summary>
        /// The configured visible types that the project holds, in the configuration's order.
        /// </summary>
        public List<string> GetVisibleWorkItemTypes(IEnumerable<string> excludedTypes)
        {
            // Excluded types and types the project lacks are dropped, and the configuration's
            // order is kept.
            return AldaVioConfiguration.VisibleWorkItemTypes
                .Select(t => t.Name)
                .Where(name => ContainsType(name) && !excludedTypes.Contains(name))
                .ToList();
        }

        /// <summary>
        /// A new, unsaved item of the type, in the type's initial state.
        /// </summary>
        public IBacklogItem CreateBacklogItem(string typeName)
        {
            var workItem = TfsProject.WorkItemTypes[typeName].NewWorkItem();
            // This overload sets no parent, so the new item has ParentId 0.
            return BacklogItemMapper.ToBacklogItem(workItem, this);
        }

        public IEnumerable<string> GetWorkItemTypesWithField(string field)
        {
            return WorkItemTypes.Where(t => t.FieldDefinitions.Contains(field)).Select(t => t.Name).ToList();
        }

        public List<string> GetWorkflowStatesFor(string workItemTypeName)
        {
            // An unknown type gives an empty list rather than reaching the indexer below.
            if (!ContainsType(workItemTypeName))
                return new List<string>();
            return TfsProject.WorkItemTypes[workItemTypeName].FieldDefinitions["System.State"].AllowedValues.ToList();
        }

        public string GetNodeUri(int rootNodeId, int nodeId)
        {
            return TfsProject.GetNodeUri(rootNodeId, nodeId);
        }

        public void AddFastTrackFieldToWorkItemType(string fastTrackField, string workItemType)
        {
            // The reference name doubles as the display name, and the field type is always String.
            AddFieldToWorkItemType(workItemType, fastTrackField, fastTrackField, "String");
        }

        /// <summary>
        /// Adds the field to the type's definition on the server; a type that already holds it is
        /// left as it is.
        /// </summary>
        public void AddFieldToWorkItemType(string workItemType, string referenceName, string name, string fieldType)
        {
            var type = TfsProject.WorkItemTypes[workItemType];
            // A type that already has the reference name is left alone, so calling this twice adds
            // the field only once.
            if (type.FieldDefinitions.Contains(referenceName))
                return;

            // The type's definition is exported, the new FIELD is appended under
            // WORKITEMTYPE/FIELDS, and the result is imported back. The import changes the type
            // for the whole project.
            XmlDocument definition = type.Export(false);
            var fields = (XmlElement)definition.SelectSingleNode("//WORKITEMTYPE/FIELDS");
            XmlElement field = definition.CreateElement("FIELD");
            field.SetAttribute("name", name);
            field.SetAttribute("refname", referenceName);
            field.SetAttribute("type", fieldType);
            fields.AppendChild(field);
            TfsProject.WorkItemTypes.Import(definition.DocumentElement);
        }

        public IEnumerable<string> GetInvisibleWorkItemTypesWithField(string fieldName)
        {
            // The visible types are read once here, not once for each type being filtered.
            var visibleTypes = GetVisibleWorkItemTypes();
            return GetWorkItemTypesWithField(fieldName).Where(t => !visibleTypes.Contains(t)).ToList();
        }

        public bool ExistsUnder(int rootId, int iterationId)
        {
            // A node is never under itself. Otherwise it counts as under the root when the root
            // and node give a URI.
            return rootId != iterationId && !string.IsNullOrEmpty(GetNodeUri(rootId, iterationId));
        }
    }
}
