/*
 * Helpers over the work item tracking client that list a project's field definitions, test for a
 * Team field other than the area path, prefix node names by path depth, flatten node trees through
 * a converter, and find nodes with any failure turned into null. The enumerations are lazy, so
 * their work runs only as callers iterate.
 */
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvorix.AldaVio.Core.Tfs.Adapter
{
    using Project = Microsoft.TeamFoundation.WorkItemTracking.Client.Project;

    internal static class DaoHelper
    {
        /// <summary>
        /// Yields each work item type's fields in turn, so a field carried by several types comes
        /// out once per type.
        /// </summary>
        internal static IEnumerable<FieldDefinition> FieldDefinitions(Project project)
        {
            foreach (WorkItemType type in project.WorkItemTypes)
            {
                foreach (FieldDefinition field in type.FieldDefinitions)
                {
                    yield return field;
                }
            }
        }

        internal static Guid GetGuid(this Project project)
        {
            return project.Guid;
        }

        internal static bool HasGlobalTeamField(this Project project)
        {
            bool result = false;

            foreach (FieldDefinition field in FieldDefinitions(project))
            {
                // Matching is by display name; a field named Team whose reference name is the area
                // path does not count, and the loop stops at the first match.
                if (field.Name == "Team" && field.ReferenceName != CoreFieldReferenceNames.AreaPath)
                {
                    result = true;

                    break;
                }
            }

            return result;

        }

        internal static string ToPrefixedName(this string path, string nodeName)
        {
            if (path == null || nodeName == null) return nodeName;

            // Depth is the number of backslash-separated segments minus two; for example
            // "Proj\Area\Sub" splits into three parts, giving depth 1 and Bullet(2).
            int depth = path.Split(new[] { '\\' }).Length - 2;

            return nodeName.Bullet(depth + 1);
        }

        internal static IEnumerable<T> ConvertNodes<T>(IEnumerable<Node> nodes, Project project, Func<Project, Node, T> convertTo)
        {
            foreach (Node node in nodes.Where(x => x != null))
            {
                T convertedNode = convertTo(project, node);

                // Null results are dropped, but the node's children are still visited, giving a
                // depth-first order with each parent before its children.
                if (convertedNode != null) yield return convertedNode;

                if (node.HasChildNodes)
                {
                    var children = ConvertNodes(node.ChildNodes.OfType<Node>(), project, convertTo);

                    foreach (var child in children) yield return child;
                }
            }
        }
        internal static IEnumerable<T> ConvertNodes<T>(IEnumerable<Node> nodes, Func<Node, T> convertTo)
        {
            foreach (Node node in nodes.Where(x => x != null))
            {
                T convertedNode = convertTo(node);

                if (convertedNode != null) yield return convertedNode;

                if (node.HasChildNodes)
                {
                    var children = ConvertNodes(node.ChildNodes.OfType<Node>(), convertTo);

                    foreach (var child in children) yield return child;
                }
            }
        }

        internal static Node TryFindNodeInSubTree(string iterationPath, Project prj, Node.TreeType nodeType)
        {
            try
            {
                return prj.FindNodeInSubTree(iterationPath, nodeType);
            }
            catch (System.Exception)
            {
                // Any exception, not only a missing path, yields null, so callers cannot tell the
                // causes apart.
                return null;
            }
        }
    }
}
