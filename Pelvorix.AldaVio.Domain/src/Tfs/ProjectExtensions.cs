using System;
using System.Linq;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Pelvorix.AldaVio.Domain.Tfs
{
    /// <summary>
    /// What the domain reads from a TFS project beyond its own members.
    /// </summary>
    public static class ProjectExtensions
    {
        public static Guid GetGuid(this Project project)
        {
            return project.Guid;
        }

        /// <summary>
        /// A project has a global team field when one of its work item types holds a field named
        /// "Team" that is not the area path.
        /// </summary>
        public static bool HasGlobalTeamField(this Project project)
        {
            return project.WorkItemTypes.Cast<WorkItemType>()
                .SelectMany(type => type.FieldDefinitions.Cast<FieldDefinition>())
                .Any(field => field.Name == "Team" && field.ReferenceName != CoreFieldReferenceNames.AreaPath);
        }

        /// <summary>
        /// The URI of the node when it lies under the root node (the project id stands for the
        /// project's root), or an empty string when it does not.
        /// </summary>
        public static string GetNodeUri(this Project project, int rootNodeId, int nodeId)
        {
            try
            {
                var node = project.FindNodeInSubTree(nodeId);
                if (rootNodeId == project.Id)
                    return node.Uri.ToString();
                var root = project.FindNodeInSubTree(rootNodeId);
                return IsUnder(root, nodeId) ? node.Uri.ToString() : string.Empty;
            }
            catch (DeniedOrNotExistException)
            {
                return string.Empty;
            }
        }

        private static bool IsUnder(Node root, int nodeId)
        {
            return root.ChildNodes.Cast<Node>().Any(child => child.Id == nodeId || IsUnder(child, nodeId));
        }
    }
}
