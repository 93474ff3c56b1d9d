/*
 * Maps a project's iteration classification tree into Iteration objects with start and end dates
 * from an injected dates service. Iterations can be looked up by path or id, listed in full, or
 * filtered by team settings. Filtering uses the team's backlog iteration id and its set of
 * iteration paths. The tree is walked recursively, and each sibling group is ordered by start date
 * and then by name before it is added. The project root is represented by a synthetic Iteration
 * with no dates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Pelvorix.AldaVio.Core.Common;
using Pelvorix.AldaVio.Core.Tfs;
using Pelvorix.AldaVio.Domain.Core.Tfs;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Domain.Services.Team;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Pelvorix.AldaVio.Core.Tfs.Adapter
{
    using Project = Microsoft.TeamFoundation.WorkItemTracking.Client.Project;

    public class Tfs2013IterationDao : Tfs2013DaoBase, IIterationDao
    {
        /// <summary>
        /// A little class to link a tree node with an iteration.
        /// </summary>
        private class IterationNodeReference
        {
            /// <summary>
            /// Keeps the converted iteration next to its node so the ordered result can still be
            /// recursed into through the node's children.
            /// </summary>
            public Iteration Iteration { get; set; }
            public Node Node { get; set; }
        }

        private readonly IIterationDatesService _iterationDatesService;

        public Tfs2013IterationDao(IWorkItemStoreProvider storeProvider, ITeamSettingsProxyService teamSettingsProxy, IIterationDatesService iterationDatesService)
            : base(storeProvider, teamSettingsProxy)
        {
            // Used by ToIteration for every converted node, so large trees call it once per node
            // per conversion.
            _iterationDatesService = iterationDatesService;
        }

        public Iteration GetIteration(Guid projectGuid, string iterationPath)
        {
            var project = GetTfsProject(projectGuid);

            // The root path is answered from the project rather than by searching iteration nodes.
            if (iterationPath.IsRootPath())
            {
                return GetProjectIteration(project);
            }

            var trimedIteration = iterationPath.TrimRootPath();
            Node node = DaoHelper.TryFindNodeInSubTree(trimedIteration, project, Node.TreeType.Iteration);
            return node == null ? null : ToIteration(project, node);
        }

        public Iteration GetIteration(Guid projectGuid, int iterationId)
        {
            var project = GetTfsProject(projectGuid);
            // An id equal to the project id stands for the root iteration.
            if (project.Id == iterationId)
            {
                return GetProjectIteration(project);
            }

            Node node = project.FindNodeInSubTree(iterationId);
            return node == null ? null : ToIteration(project, node);
        }

        public IEnumerable<Iteration> GetAllIterations(Guid projectGuid)
        {
            var project = GetTfsProject(projectGuid);

            return GetAllIterations(project);
        }

        public IEnumerable<Iteration> GetTeamIterations(string projectName, Guid teamId, bool showHiddenIterations)
        {
            var project = GetTfsProject(projectName);
            return GetVisibleTeamIterations(project, teamId, showHiddenIterations, project);
        }

        public IEnumerable<Iteration> GetTeamIterations(Guid projectGuid, Guid teamId, bool showHiddenIterations)
        {
            var project = GetTfsProject(projectGuid);
            return GetVisibleTeamIterations(project, teamId, showHiddenIterations, project);
        }

        /// <summary>
        /// Case by case: if the backlog iteration is unset or not found in the tree, hidden mode
        /// returns everything. Visible mode then returns the project root plus the nodes the team's
        /// paths select. If the backlog node is found, hidden mode returns that node and its whole
        /// subtree. Visible mode returns the backlog node plus the path selected nodes, and those
        /// are searched from all roots, not only under the backlog node.
        /// </summary>
        private IEnumerable<Iteration> GetVisibleTeamIterations(Project project, Guid teamId, bool showHiddenIterations, Project prj)
        {

            ITeamSetting teamSettings = GetTeamSettings(project.GetGuid(), teamId);
            var allNodes = prj.IterationRootNodes.OfType<Node>().ToList();
            // Paths are matched exactly against node Path values, and the set removes duplicate
            // entries.
            var paths = new HashSet<string>(teamSettings.IterationPaths);
            bool hasBacklogIteration = teamSettings.BacklogIterationNodeId.HasValue;
            // The backlog id is searched across the whole iteration tree, so a deleted node gives
            // null.
            Node backlogNode = hasBacklogIteration ? FindNode(teamSettings.BacklogIterationNodeId.Value, allNodes) : null;
            if (!hasBacklogIteration || backlogNode == null) //Backlog Iteration not set (legacy) or path has been deleted
            {

                if (showHiddenIterations)
                {
                    return GetAllIterations(prj);
                }

                var result = new List<Iteration> { GetProjectIteration(prj) };
                AddNodesWithChildren(project, allNodes, paths, result);
                return result;
            }
            if (showHiddenIterations)
            {
                var result = new List<Iteration> { ToIteration(project, backlogNode) };
                AddNodeWithChildrenAsIterations(project, backlogNode, result);
                return result;
            }
            else
            {
                var result = new List<Iteration>
                {
                    ToIteration(project, backlogNode)
                };
                AddNodesWithChildren(project, allNodes, paths, result);

                return result;
            }
        }


        public IEnumerable<Iteration> GetTeamIterationRestrictionsUnder(string iterationPath, string projectName, Guid teamId, bool showHiddenIterations)
        {
            var project = GetTfsProject(projectName);
            return GetTeamIterationsUnder(iterationPath, project, teamId, showHiddenIterations);
        }

        /// <summary>
        /// Adds every descendant of node, depth first, with each sibling group ordered by
        /// ToIterations. The node itself is not added here.
        /// </summary>
        private void AddNodeWithChildrenAsIterations(Project project, Node node, ICollection<Iteration> gatheredIterations)
        {
            if (node.HasChildNodes)
            {
                var children = ToIterations(project, node.ChildNodes.OfType<Node>());
                foreach (var child in children)
                {
                    gatheredIterations.Add(child.Iteration);
                    AddNodeWithChildrenAsIterations(project, child.Node, gatheredIterations);
                }
            }
        }

        /// <summary>
        /// An empty path, or a backlog iteration at the project root, falls back to the team's full
        /// iteration list. A null backlog id never equals the project id.
        /// </summary>
        private IEnumerable<Iteration> GetTeamIterationsUnder(string iterationPath, Project project, Guid teamId, bool showHiddenIterations)
        {
            ITeamSetting teamSettings = GetTeamSettings(project.GetGuid(), teamId);
            if (String.IsNullOrWhiteSpace(iterationPath) || teamSettings.BacklogIterationNodeId == project.Id)
            {
                return GetTeamIterations(project.GetGuid(), teamId, showHiddenIterations);
            }

            var result = new List<Iteration>();

            var nodes = new List<Node>();
            // An unknown path leaves the result empty.
            Node root = DaoHelper.TryFindNodeInSubTree(iterationPath.TrimRootPath(), project, Node.TreeType.Iteration);
            if (root != null)
            {
                nodes.Add(root);
                // With a global team field the start node and its whole subtree are returned.
                // Otherwise only nodes in the team's iteration paths, each with its full subtree,
                // are returned.
                if (project.HasGlobalTeamField())
                {
                    AddNodesWithChildren(project, nodes, result);
                }
                else
                {
                    var paths = new HashSet<string>();
                    paths.UnionWith(teamSettings.IterationPaths);
                    AddNodesWithChildren(project, nodes, paths, result);
                }
            }

            return result;
        }



        /// <summary>
        /// The root iteration has no Guid or dates, so it sorts as undated wherever it is compared.
        /// </summary>
        private static Iteration GetProjectIteration(Project prj)
        {
            return new Iteration
               {
                   Id = prj.Id,
                   Name = prj.Name,
                   Path = prj.Name,
               };
        }

        /// <summary>
        /// Depth-first, pre-order search that returns the first node with a matching id, or null
        /// when none matches.
        /// </summary>
        private Node FindNode(int iterationId, IEnumerable<Node> nodes)
        {
            foreach (var node in nodes)
            {
                if (node.Id == iterationId)
                    return node;
                if (node.HasChildNodes)
                {
                    var result = FindNode(iterationId, node.ChildNodes.OfType<Node>());
                    if (result != null)
                        return result;
                }
            }
            return null;
        }

        /// <summary>
        /// A node whose path is in paths is added along with its entire subtree, and its
        /// descendants are not filtered. An unmatched node is not added, but its children are still
        /// checked against paths.
        /// </summary>
        private void AddNodesWithChildren(Project project, IEnumerable<Node> nodesToProcess, HashSet<string> paths, List<Iteration> includedIterations)
        {
            IEnumerable<IterationNodeReference> nodes = ToIterations(project, nodesToProcess);
            foreach (var nodeToProcess in nodes)
            {
                var node = nodeToProcess.Node;
                if (paths.Contains(node.Path))
                {
                    includedIterations.Add(nodeToProcess.Iteration);
                    if (node.HasChildNodes)
                    {
                        AddNodesWithChildren(project, node.ChildNodes.OfType<Node>(), includedIterations);
                    }
                }
                else if (node.HasChildNodes)
                {
                    AddNodesWithChildren(project, node.ChildNodes.OfType<Node>(), paths, includedIterations);
                }
            }
        }

        /// <summary>
        /// Adds every node given and all of its descendants, depth first, with no filtering.
        /// </summary>
        private void AddNodesWithChildren(Project project, IEnumerable<Node> nodesToProcess, List<Iteration> includedIterations)
        {
            var nodes = ToIterations(project, nodesToProcess);
            foreach (var node in nodes)
            {
                includedIterations.Add(node.Iteration);
                if (node.Node.HasChildNodes)
                {
                    AddNodesWithChildren(project, node.Node.ChildNodes.OfType<Node>(), includedIterations);
                }
            }
        }

        private IEnumerable<Iteration> GetAllIterations(Project prj)
        {
            yield return GetProjectIteration(prj);

            // The project is passed through so ConvertNodes can call ToIteration with it for each
            // node.
            foreach (var iteration in DaoHelper.ConvertNodes(prj.IterationRootNodes.OfType<Node>(), prj, ToIteration))
            {
                yield return iteration;
            }
        }

        private IEnumerable<IterationNodeReference> ToIterations(Project project, IEnumerable<Node> nodes)
        {
            // Undated iterations are mapped to DateTime.MaxValue so they sort after every dated
            // sibling, and ties are broken by name. The query is lazy, so conversion and sorting
            // run when the caller enumerates it.
            return nodes.Select(node => new IterationNodeReference { Node = node, Iteration = ToIteration(project, node) })
                        .OrderBy(b => b.Iteration.StartDate ?? DateTime.MaxValue)
                        .ThenBy(b => b.Iteration.Name);
        }

        /// <summary>
        /// Guid is the last segment of the node URI; for a URI path ending in "/Node/abc" it is
        /// "abc". The full URI string is the key the dates service receives for both dates.
        /// </summary>
        private Iteration ToIteration(Project project, Node node)
        {
            var uri = node.Uri.ToString();
            return new Iteration
                       {
                           Id = node.Id,
                           Guid = node.Uri.Segments.Last(),
                           Name = node.Path.ToPrefixedName(node.Name),
                           Path = node.Path,
                           StartDate = _iterationDatesService.GetStartDate(project, uri),
                           EndDate = _iterationDatesService.GetEndDate(project, uri)
                       };
        }
    }
}
