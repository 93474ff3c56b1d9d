/*
 * Maps the work item store's area classification tree for a project into Area objects. It can look
 * one area up by path or id, list every area, or list only the areas a team's settings select. The
 * project root is always represented by a synthetic Area built from the project itself, since it
 * is handled apart from the area nodes. Team filtering reads the team's field values from the team
 * settings and walks the area node tree recursively, collecting nodes into a list. Most public
 * list methods are iterators, so project and settings lookups run only when the result is
 * enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Core.Common;
using Pelvorix.AldaVio.Core.Tfs;
using Pelvorix.AldaVio.Domain.Core.Tfs;
using Pelvorix.AldaVio.Domain.Services.Team;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Pelvorix.AldaVio.Core.Tfs.Adapter
{
    using Project = Microsoft.TeamFoundation.WorkItemTracking.Client.Project;

    public class Tfs2013AreaDao : Tfs2013DaoBase, IAreaDao
    {
        public Tfs2013AreaDao(IWorkItemStoreProvider storeProvider, ITeamSettingsProxyService teamSettings) :base(storeProvider, teamSettings)
        {
        }

        /// <summary>
        /// Id and Path come from the node unchanged, and Name is derived from the path and node
        /// name by the ToPrefixedName extension.
        /// </summary>
        private static Area ToArea(Node node)
        {
            return new Area
            {
                Id = node.Id,
                Name = node.Path.ToPrefixedName(node.Name),
                Path = node.Path,
            };
        }

        /// <summary>
        /// Builds the root area from the project, using the project name as both Name and Path and
        /// the project id as Id.
        /// </summary>
        private static Area GetProjectArea(Project prj)
        {
            return new Area
            {
                Id = prj.Id,
                Name = prj.Name,
                Path = prj.Name,
            };
        }

        public Area GetArea(Guid projectGuid, string areaPath)
        {
            var project = GetTfsProject(projectGuid);

            // A root path is answered from the project itself because the project is not one of
            // the area nodes searched below.
            if (areaPath.IsRootPath())
            {
                return GetProjectArea(project);
            }

            var trimedArea = areaPath.TrimRootPath();
            var area = DaoHelper.TryFindNodeInSubTree(trimedArea, project, Node.TreeType.Area);
            return area == null ? null : ToArea(area);
        }

        public Area GetArea(Guid projectGuid, int areaId)
        {
            var project = GetTfsProject(projectGuid);

            // An id equal to the project id means the root, which FindNodeInSubTree is not asked
            // about.
            if (project.Id == areaId)
            {
                return GetProjectArea(project);
            }

            var area = project.FindNodeInSubTree(areaId);
            return area == null
                ? null
                : ToArea(area);
        }

        public IEnumerable<Area> GetAllAreas(Guid projectGuid)
        {
            var project = GetTfsProject(projectGuid);

            return GetAllAreas(project);
        }

        /// <summary>
        /// Being an iterator, this fetches the project and team settings only when the caller
        /// enumerates, so lookup failures also surface then.
        /// </summary>
        public IEnumerable<Area> GetTeamAreasByProjectName(string projectName, Guid teamId, bool showHiddenAreas)
        {
            var prj = GetTfsProject(projectName);
            foreach (var area in GetAreas(prj.GetGuid(), teamId, showHiddenAreas, prj))
                yield return area;
        }

        public IEnumerable<Area> GetTeamAreas(Guid projectGuid, Guid teamId, bool showHiddenAreas)
        {
            var prj = GetTfsProject(projectGuid);
            foreach (var area in GetAreas(projectGuid, teamId, showHiddenAreas, prj))
                yield return area;
        }

        /// <summary>
        /// Yields every area when the team field is global, when the team's root value includes
        /// children, or when hidden areas are requested. Otherwise it yields the project root
        /// followed by the nodes its team field values select.
        /// </summary>
        private IEnumerable<Area> GetAreas(Guid projectGuid, Guid teamId, bool showHiddenAreas, Project prj)
        {
            ITeamSetting teamSettings = GetTeamSettings(projectGuid, teamId);
            bool rootAreaIncludeChildren = TeamRootAreaIncludesChildren(prj.Name, teamSettings);

            if (prj.HasGlobalTeamField() ||
                (rootAreaIncludeChildren) || showHiddenAreas)
            {
                foreach (var area in GetAllAreas(prj))
                    yield return area;
            }
            else
            {
                // The project root is always yielded first in the filtered case, even when no team
                // field value names it.
                yield return GetProjectArea(prj);
                //Areas per team
                List<Node> nodesToInclude = new List<Node>();
                // Materialised once so the recursive walk below can search it for every node.
                List<ITeamFieldValue> settingFieldValues = teamSettings.TeamFieldValues.ToList();
                IEnumerable<Node> nodes = prj.AreaRootNodes.OfType<Node>();
                IncludeSelectedNodes(nodes, settingFieldValues, nodesToInclude);


                foreach (Node node in nodesToInclude)
                {
                    yield return ToArea(node);
                }
            }
        }

        /// <summary>
        /// Yields nothing when the team sees the whole project (a global team field or a root value
        /// that includes children). Otherwise it yields the team's areas at or under areaPath.
        /// </summary>
        public IEnumerable<Area> GetTeamAreaRestrictionsUnder(string areaPath, string projectName, Guid teamId,
            bool showHiddenAreas)
        {
            var prj = GetTfsProject(projectName);
            ITeamSetting teamSettings = GetTeamSettings(prj.GetGuid(), teamId);
            bool rootAreaIncludeChildren = TeamRootAreaIncludesChildren(prj.Name, teamSettings);

            if (prj.HasGlobalTeamField() || (rootAreaIncludeChildren))
                yield break;

            foreach (var area in GetTeamAreasUnder(areaPath, projectName, teamId, showHiddenAreas))
                yield return area;
        }

        /// <summary>
        /// Depth-first walk that appends to nodesToInclude. A node whose Path equals a team field
        /// value is added, and an unmatched node is skipped while its children are still searched.
        /// For example, with values A (include children) and B/C (no children) over paths A, A/X,
        /// B, B/C, B/C/D, the result is A, A/X, B/C.
        /// </summary>
        private static void IncludeSelectedNodes(IEnumerable<Node> nodes, List<ITeamFieldValue> settingFieldValues,
            List<Node> nodesToInclude)
        {
            foreach (Node node in nodes)
            {
                // SingleOrDefault throws if more than one team field value equals the same path.
                ITeamFieldValue fieldValue = settingFieldValues.SingleOrDefault(v => v.Value.Equals(node.Path));
                if (fieldValue != null)
                {
                    nodesToInclude.Add(node);
                    // With IncludeChildren set, the whole subtree is added without further
                    // matching.
                    if (fieldValue.IncludeChildren)
                    {
                        IncludeChildNodes(nodesToInclude, node);
                    }
                    else if (node.HasChildNodes)
                    {
                        // Without IncludeChildren, descendants are added only if they are listed
                        // themselves.
                        IncludeSelectedNodes(node.ChildNodes.OfType<Node>(), settingFieldValues, nodesToInclude);
                    }
                }
                else if (node.HasChildNodes)
                {
                    IncludeSelectedNodes(node.ChildNodes.OfType<Node>(), settingFieldValues, nodesToInclude);
                }
            }
        }

        /// <summary>
        /// Adds every descendant of parentNode, depth first, each parent before its children.
        /// </summary>
        private static void IncludeChildNodes(List<Node> nodesToInclude, Node parentNode)
        {
            foreach (Node node in parentNode.ChildNodes.OfType<Node>())
            {
                nodesToInclude.Add(node);
                if (node.HasChildNodes)
                    IncludeChildNodes(nodesToInclude, node);
            }
        }

        private bool TeamRootAreaIncludesChildren(string projectName, ITeamSetting teamSettings)
        {
            // The root area value is the team field value equal to the project name.
            // SingleOrDefault throws on duplicates, and a missing value gives false.
            var rootAreaValue = teamSettings.TeamFieldValues.SingleOrDefault(tfv => tfv.Value == (projectName));
            return rootAreaValue != null && rootAreaValue.IncludeChildren;
        }

        /// <summary>
        /// Not an iterator, so the project and settings are fetched when this is called. An empty
        /// path or the project name returns the team's full area list.
        /// </summary>
        private IEnumerable<Area> GetTeamAreasUnder(string areaPath, string projectName, Guid teamId, bool showHiddenAreas)
        {
            Project prj = GetTfsProject(projectName);
            if (string.IsNullOrWhiteSpace(areaPath) || areaPath.Equals(prj.Name))
            {
                return GetTeamAreas(prj.GetGuid(), teamId, showHiddenAreas);
            }

            ITeamSetting teamSettings = GetTeamSettings(prj.GetGuid(), teamId);
            bool rootAreaIncludeChildren = TeamRootAreaIncludesChildren(prj.Name, teamSettings);

            // In these cases every area of the project is returned, not only those under areaPath.
            if (prj.HasGlobalTeamField() || (rootAreaIncludeChildren))
                return GetAllAreas(prj);

            List<Node> nodesToInclude = new List<Node>();

            List<ITeamFieldValue> settingFieldValues = teamSettings.TeamFieldValues.ToList();

            List<Node> teamNodes = new List<Node>();

            // If the path is not found, teamNodes stays empty and the result is empty.
            Node fullNode = DaoHelper.TryFindNodeInSubTree(areaPath.TrimRootPath(), prj, Node.TreeType.Area);
            if (fullNode != null)
            {
                teamNodes.Add(fullNode);
            }
            // The starting node itself is included only if a team field value names it. Otherwise
            // only its selected descendants are included.
            IncludeSelectedNodes(teamNodes, settingFieldValues, nodesToInclude);

            return nodesToInclude.Select(ToArea);
        }

        /// <summary>
        /// The project root comes first, then the area nodes converted through
        /// DaoHelper.ConvertNodes with ToArea.
        /// </summary>
        private static IEnumerable<Area> GetAllAreas(Project prj)
        {
            yield return GetProjectArea(prj);

            foreach (var area in DaoHelper.ConvertNodes(prj.AreaRootNodes.OfType<Node>(), ToArea))
            {
                yield return area;
            }
        }
    }
}
