/*
 * Converts TFS work item tracking objects into domain Area and Backlog models, walking node trees
 * recursively. Node-based models take their Level from the number of backslash-separated parts in
 * the node path, while a project converts to a root with Level -1. The tree-walking methods take a
 * list of node ids either to keep or to exclude. A node filtered out is skipped, but its children
 * are still examined and lifted into its place, so the output can be flatter than the source tree.
 * Backlog dates come either from the common structure service's NodeInfo or from an iteration
 * dates service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.Server;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Project = Microsoft.TeamFoundation.WorkItemTracking.Client.Project;
using Pelvorix.AldaVio.Domain.Services;

namespace Pelvorix.AldaVio.Domain.Repositories
{
    /// <summary>
    /// This class includes extension methods for objects: Project, Node, & NodeCollection,
    /// that allow for easy conversion from Tfs objects to Domain objects.
    /// </summary>
    public static class NodeExtensions
    {
        /// <summary>
        /// converts the node to the object Area in the domain.
        /// </summary>
        /// <param name="node">the area from Tfs.</param>
        /// <returns>the domain area.</returns>
        public static Models.Area ToArea(this Node node)
        {
            var area = new Models.Area();

            area.Id = node.Id;
            area.Name = node.Name;
            area.Path = node.Path;
            // Path Proj\Team\Sub splits into three parts, giving Level 1; a top-level node
            // Proj\Team gets Level 0, one below the project root's -1.
            area.Level = node.Path.Split('\\').Length - 2;
            return area;
        }

        public static Models.Area ToArea(this Project project)
        {
            return new Models.Area
                {
                    Id = project.Id,
                    Name = project.Name,
                    Path = string.Empty,
                    Level = -1
                };
        }

        /// <summary>
        /// An empty includedNodes list keeps every node with its whole subtree. Otherwise a listed
        /// node is kept and its children are filtered the same way, while an unlisted node is
        /// dropped and its children are tested in its place. Example: with ids [5] and a tree 2,
        /// then 5, then 9, the result is area 5 with no children.
        /// </summary>
        public static IEnumerable<Models.Area> ToAreas(this NodeCollection nodes, List<int> includedNodes)
        {
            var areas = new List<Models.Area>();
            foreach(Node node in nodes.Cast<Node>())
            {
                if (includedNodes.Count == 0 || includedNodes.Contains(node.Id))
                    areas.Add(node.ToArea(includedNodes));
                else
                    areas.AddRange(node.ChildNodes.ToAreas(includedNodes));
            }
            return areas;
        }

        private static Models.Area ToArea(this Node node, List<int> includedNodes)
        {
            Models.Area area = node.ToArea();
            
            area.ChildAreas.AddRange(node.ChildNodes.ToAreas(includedNodes));
            
            return area;
        }

        /// <summary>
        /// converts the node to the object Backlog in the domain.
        /// </summary>
        /// <param name="node">the node from tfs.</param>
        /// <param name="commonStructureService">the CommonStructureService from tfs.</param>
        /// <returns>the domain backlog.</returns>
        public static Models.Backlog ToBacklog(this Node node, ICommonStructureService4 commonStructureService)
        {
            // One service call per node, whose StartDate and FinishDate become the backlog's
            // dates.
            NodeInfo nodeInfo = commonStructureService.GetNode(node.Uri.ToString());
            var backlog = new Models.Backlog();

            backlog.Id = node.Id;
            // Guid is the last segment of the node's URI.
            backlog.Guid = node.Uri.Segments.Last();
            backlog.Name = node.Name;
            backlog.Path = node.Path;
            backlog.Level = node.Path.Split('\\').Length - 2;
            backlog.StartDate = nodeInfo.StartDate;
            backlog.EndDate = nodeInfo.FinishDate;
            return backlog;
        }

        private static Models.Backlog ToBacklog(this Node node, Project project, IIterationDatesService iterationDatesService)
        {
            var iterationUri = node.Uri.ToString();
            var backlog = new Models.Backlog();

            backlog.Id = node.Id;
            backlog.Guid = node.Uri.Segments.Last();
            backlog.Name = node.Name;
            backlog.Path = node.Path;
            backlog.Level = node.Path.Split('\\').Length - 2;
            // Start and end dates are looked up separately by iteration URI, so each node costs
            // two calls to the dates service.
            backlog.StartDate = iterationDatesService.GetStartDate(project, iterationUri);
            backlog.EndDate = iterationDatesService.GetEndDate(project, iterationUri);
            return backlog;
        }

        private static Models.Backlog ToBacklog(this Node node, IIterationDatesService iterationDatesService,
            Project project, List<int> excludedIterations, bool includeChildren)
        {
            Models.Backlog backlog = node.ToBacklog(project, iterationDatesService);

            // Children go through ToBacklogs, so excluded ids among them are skipped with their
            // own children promoted.
            if (includeChildren)
                backlog.ChildBacklogs.AddRange(
                    node.ChildNodes.Cast<Node>().ToBacklogs(excludedIterations, true, iterationDatesService, project));
            return backlog;
        }

        /// <summary>
        /// With leafNodesOnly the result is a flat list of the nodes without children; otherwise it
        /// mirrors the tree, each backlog holding its children in ChildBacklogs.
        /// </summary>
        public static IEnumerable<Models.Backlog> ToBacklogFromNodes(this IEnumerable<Node> nodes, IIterationDatesService iterationDatesService,
            Project project, bool leafNodesOnly)
        {
            var backlogs = new List<Models.Backlog>();

            ToBacklogFromNodes(nodes, leafNodesOnly, iterationDatesService, project, backlogs);

            return backlogs;
        }

        private static void ToBacklogFromNodes(this IEnumerable<Node> nodes, bool leafNodesOnly, IIterationDatesService iterationDatesService, 
            Project project, List<Models.Backlog> backlogs)
        {
            foreach (var node in nodes)
            {
                // A backlog, with its date lookups, is built for every node, including a parent
                // that leaf-only mode leaves out.
                Models.Backlog backlog = node.ToBacklog(project, iterationDatesService);
                if (!leafNodesOnly || !node.HasChildNodes)
                    backlogs.Add(backlog);
                if (node.HasChildNodes)
                    node.ChildNodes.Cast<Node>().ToBacklogFromNodes(leafNodesOnly, iterationDatesService, project,
                        leafNodesOnly ? backlogs : backlog.ChildBacklogs);

            }
        }

        /// <summary>
        /// An excluded node is replaced by its converted children at the same level, whether or not
        /// includeChildren is set. A kept node gets its children only when includeChildren is true.
        /// </summary>
        private static IEnumerable<Models.Backlog> ToBacklogs(this IEnumerable<Node> nodes, List<int> excludedNodes,
            bool includeChildren, IIterationDatesService iterationDatesService, Project project)
        {
            var backlogs = new List<Models.Backlog>();
            foreach (Node node in nodes)
                if (excludedNodes.Contains(node.Id))
                    backlogs.AddRange(node.ChildNodes.Cast<Node>().ToBacklogs(excludedNodes, includeChildren,
                        iterationDatesService, project));
                else
                    backlogs.Add(node.ToBacklog(iterationDatesService, project, excludedNodes, includeChildren));

            return backlogs;
        }
        public static IEnumerable<Models.Backlog> ToBacklogs(this IEnumerable<Node> nodes, IIterationDatesService iterationDatesService, List<int> excludedNodes,
            bool includeChildren, Project project)
        {
            // Only reorders the arguments for the private overload.
            return nodes.ToBacklogs(excludedNodes, includeChildren, iterationDatesService, project);
        }

        /// <summary>
        /// Takes a project object from Tfs and turns it into a backlog (The root node of the iteration paths).
        /// </summary>
        /// <param name="project">The Tfs project that will convert to the node.</param>
        /// <returns>The new Backlog object.</returns>
        public static Models.Backlog ToBacklog(this Project project)
        {
            // Unlike the area root, Path is the project name rather than empty.
            return new Models.Backlog
                {
                    Id = project.Id,
                    Name = project.Name,
                    Path = project.Name,
                    Level = -1
                };
        }

    }
}
