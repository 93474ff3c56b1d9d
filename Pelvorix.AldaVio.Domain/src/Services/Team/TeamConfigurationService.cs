/*
 * Resolves a team's iterations, areas and team-field settings for a TFS work item project. It
 * combines the collection's TfsTeamService with a proxy that returns team settings by project and
 * team Guid. Most public queries go through FindTeamSettings. When the team id is empty, that
 * method picks either the active team of the current web request or the project's default team.
 * Iteration and area nodes are flattened depth-first by ListIterations and ListAreas, and area
 * descent is controlled per root by an include-children flag. Settings paths become nodes by
 * cutting off the leading project-name segment, and paths that fail to resolve are dropped.
 */
namespace Pelvorix.AldaVio.Domain.Services.Team
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Models.Context;
    using Microsoft.TeamFoundation.Client;
    using Microsoft.TeamFoundation.WorkItemTracking.Client;
    using Tfs;

    public class TeamConfigurationService : ITeamConfigurationService, Services.ITeamConfigurationService
    {
        private readonly IApplicationContext applicationContext;
        private readonly ITeamSettingsProxyService teamSettingsProxyService;

        public TeamConfigurationService(IApplicationContext applicationContext, ITeamSettingsProxyService teamSettingsProxyService)
        {
            this.applicationContext = applicationContext;
            this.teamSettingsProxyService = teamSettingsProxyService;
        }

        public IEnumerable<TeamFoundationTeam> FindTeams(Project project)
        {
            // Teams are queried by the project's Guid in string form, not by its Uri.
            var teamService = this.applicationContext.TfsTeamProjectCollection.GetService<TfsTeamService>();
            return teamService.QueryTeams(project.Guid.ToString());
        }

        /// <summary>
        /// Returns the team's backlog iteration node, or null in three cases: no backlog id is set,
        /// the id equals the project's own Id, or the subtree lookup throws.
        /// </summary>
        public Node FindTeamRootIteration(Project project, string teamId)
        {
            var teamSettings = FindTeamSettings(project, project.Uri.ToString(), teamId);

            var backlogIterationId = teamSettings.BacklogIterationNodeId;
            if (!backlogIterationId.HasValue || project.Id == backlogIterationId.GetValueOrDefault())
            {
                return null;
            }

            try
            {
                return project.FindNodeInSubTree(backlogIterationId.Value);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public IEnumerable<Node> FindTeamIterations(Project project, string teamId, bool ignoreTeamClassification)
        {
            var teamRootNodes = FindTeamRootIterations(project, teamId, ignoreTeamClassification);

            return ListIterations(teamRootNodes);
        }

        public IEnumerable<int> FindTeamIterationIds(Project project)
        {
            return FindTeamIterationIds(project, string.Empty);
        }

        /// <summary>
        /// Yields the backlog root id first, falling back to project.Id when there is none. It then
        /// yields the ids of nodes reached from the settings' IterationPaths and all their
        /// descendants. Settings are only fetched once the sequence is enumerated.
        /// </summary>
        public IEnumerable<int> FindTeamIterationIds(Project project, string teamId)
        {
            var teamRootNode = FindTeamRootIteration(project, teamId);

            yield return teamRootNode == null ? project.Id : teamRootNode.Id;
            foreach (var node in FindTeamIterations(project, teamId, false))
                yield return node.Id;
        }

        /// <summary>
        /// When classification is ignored, the roots are the children of the backlog iteration, or
        /// the project's iteration roots if no distinct backlog node exists. Otherwise the roots
        /// are the iteration paths stored in the team settings.
        /// </summary>
        public IEnumerable<Node> FindTeamRootIterations(Project project, string teamId, bool ignoreTeamClassification)
        {
            if (ignoreTeamClassification)
            {
                var teamRootIteration = FindTeamRootIteration(project, teamId);
                if (teamRootIteration == null || project.Id == teamRootIteration.Id)
                {
                    return project.IterationRootNodes.Cast<Node>();
                }

                return teamRootIteration.ChildNodes.Cast<Node>();
            }

            var teamSettings = FindTeamSettings(project, project.Uri.ToString(), teamId);
            // Paths that do not resolve become null in NodeFromPath and are filtered out here.
            return teamSettings.IterationPaths.Select(ip => NodeFromPath(project, ip, Node.TreeType.Iteration))
                .Where(n => n != null);
        }

        public bool TeamRootAreaIncludesChildren(Project project)
        {
            return TeamRootAreaIncludesChildren(project, string.Empty);
        }

        public bool TeamRootAreaIncludesChildren(Project project, string teamId)
        {
            var teamSettings = FindTeamSettings(project, project.Uri.ToString(), teamId);
            // The project name is passed so that the settings can answer for the project-root
            // entry.
            return teamSettings.ShouldIncludeChildren(project.Name);
        }

        public IEnumerable<Node> FindTeamAreas(Project project, string teamId, bool ignoreTeamClassification)
        {
            // The whole area tree is used in three cases: classification is ignored, the project
            // has a global team field, or the root area includes children. In that case every area
            // root is flagged true so ListAreas descends fully. Otherwise only the team's own
            // roots are used, and each one descends only if its flag is set. Distinct removes
            // nodes reached twice, for example a team root that also lies under another included
            // root.
            return ignoreTeamClassification || project.HasGlobalTeamField() || this.TeamRootAreaIncludesChildren(project, teamId)
                    ? ListAreas(project.AreaRootNodes.Cast<Node>()
                        .ToDictionary(n => n, n => true))
                        .Distinct()
                    : ListAreas(FindTeamRootAreas(project, teamId))
                        .Distinct();
        }

        public IEnumerable<ITeamFieldValue> FindTeamFieldValues(Project project, string teamId)
        {
            var teamSettings = FindTeamSettings(project, project.Uri.ToString(), teamId);
            return teamSettings.TeamFieldValues;
        }

        public string FindTeamFieldReferenceName(Project project, string teamId)
        {
            var teamSettings = FindTeamSettings(project, project.Uri.ToString(), teamId);
            return teamSettings.TeamFieldReferenceName;
        }

        public string FindTeamFieldDefaultValue(Project project, string teamId)
        {
            var teamSettings = FindTeamSettings(project, project.Uri.ToString(), teamId);
            return teamSettings.TeamFieldDefaultValue;
        }

        public List<int> FindTeamAreaIds(Project project)
        {
            return FindTeamAreaIds(project, string.Empty, false);
        }

        public List<int> FindTeamAreaIds(Project project, string teamId, bool ignoreTeamClassification)
        {
            var areaIds = new List<int>();
            // When the root area includes children, the result is an empty list rather than the
            // project id plus areas.
            if (this.TeamRootAreaIncludesChildren(project, teamId))
            {
                return areaIds;
            }

            // project.Id is always the first entry of a non-empty result. For example, values
            // "Proj\A" (children) and "Proj\A\B" (no children) give project.Id, then A, then A's
            // descendants including B once.
            areaIds.Add(project.Id);
            areaIds.AddRange(FindTeamAreas(project, teamId, ignoreTeamClassification).Select(node => node.Id));
            return areaIds;
        }

        private Dictionary<Node, bool> FindTeamRootAreas(Project project, string teamId)
        {
            var teamSettings = FindTeamSettings(project, project.Uri.ToString(), teamId);
            var rootAreas = new Dictionary<Node, bool>();
            // The entry equal to the project name is skipped, so the project root never becomes a
            // team root area. Repeated paths overwrite earlier ones, so the last IncludeChildren
            // flag wins.
            foreach (var tfv in teamSettings.TeamFieldValues.Where(tfv => tfv.Value != project.Name))
            {
                var node = NodeFromPath(project, tfv.Value, Node.TreeType.Area);
                if (node != null)
                    rootAreas[node] = tfv.IncludeChildren;
            }
            return rootAreas;
        }

        /// <summary>
        /// Pre-order traversal: each node is yielded before its whole subtree, with no depth limit.
        /// </summary>
        private static IEnumerable<Node> ListIterations(IEnumerable<Node> nodes)
        {
            foreach (var node in nodes)
            {
                yield return node;
                foreach (var childNode in ListIterations(node.ChildNodes.Cast<Node>()))
                    yield return childNode;
            }
        }
        /// <summary>
        /// Pre-order like ListIterations, but a node's children are only visited when its flag is
        /// true. The children are re-flagged true, so below a flagged root every level is included.
        /// </summary>
        private static IEnumerable<Node> ListAreas(Dictionary<Node, bool> nodes)
        {
            foreach (var kvp in nodes)
            {
                yield return kvp.Key;
                if (kvp.Value)
                {
                    foreach (var childNode in ListAreas(kvp.Key.ChildNodes.Cast<Node>()
                        .ToDictionary(n => n, n => true)))
                        yield return childNode;
                }
            }
        }

        private ITeamSetting FindTeamSettings(Project project, string projectUri, string teamId)
        {
            // A non-empty teamId must be a valid Guid string, otherwise Guid.Parse throws.
            return string.IsNullOrEmpty(teamId) ? FindTeamSettings(project, projectUri) : FindTeamSettings(project, projectUri, Guid.Parse(teamId));
        }

        private ITeamSetting FindTeamSettings(Project project, string projectUri)
        {
            Guid teamId;
            // Without a current project the default team is used. The request's active team is
            // only used when projectUri matches the current project's Uri.
            if (this.applicationContext.Project.CurrentProject == null)
            {
                teamId = GetDefaultTeamId(projectUri);
            }
            else
            {
                teamId = string.Equals(projectUri, applicationContext.Project.CurrentProject.Uri.ToString())
                    ? GetActiveTeamId(projectUri) : GetDefaultTeamId(projectUri);
            }
            
            return FindTeamSettings(project, projectUri, teamId);
        }

        private ITeamSetting FindTeamSettings(Project project, string projectUri, Guid teamId)
        {
            return this.teamSettingsProxyService.FindTeamSettings(project.GetGuid(), teamId);
        }

        private Guid GetActiveTeamId(string projectUri)
        {
            // Outside a web context there is no request team, so the default team is used.
            if (this.applicationContext.TfsWebContext != null)
                return this.applicationContext.TfsRequestContext.GetRequestTeamOrDefault().Id;
            else
                return GetDefaultTeamId(projectUri);
        }

        private Guid GetDefaultTeamId(string projectUri)
        {
            var teamService = this.applicationContext.TfsTeamProjectCollection.GetService<TfsTeamService>();
            return teamService.GetDefaultTeamId(projectUri);
        }

        private static Node NodeFromPath(Project project, string path, Node.TreeType treeType)
        {
            try
            {
                // The project name and one separator are cut off before the lookup. For example,
                // "Proj\Sprint 1" with project "Proj" becomes "Sprint 1". A path as short as the
                // name itself, such as "Proj", makes Remove throw, and the method returns null.
                return project.FindNodeInSubTree(path.Remove(0, project.Name.Length + 1), treeType);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
