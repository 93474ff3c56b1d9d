/*
 * Resolves a team's iteration and area nodes and their ids from its team settings in a TFS project
 * collection. Every public query goes through FindTeamSettings, which picks an explicit team id,
 * the active web-context team or the project's default team, and caches the fetched settings per
 * team Guid in the shared application context. Configured paths become nodes by stripping the
 * leading project name, and ListIterations and ListAreas then walk the trees depth-first.
 */
namespace Pelvorix.AldaVio.Domain.Services
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using Microsoft.TeamFoundation.Client;
    using Microsoft.TeamFoundation.ProcessConfiguration.Client;
    using Microsoft.TeamFoundation.WorkItemTracking.Client;
    using Microsoft.TeamFoundation.Framework.Server;

    using Pelvorix.AldaVio.Domain.Models.Context;

    public class TeamConfigurationService : ITeamConfigurationService
    {
        private readonly IApplicationContext applicationContext;

        public TeamConfigurationService(
            IApplicationContext applicationContext)
        {
            this.applicationContext = applicationContext;
        }

        public IEnumerable<TeamFoundationTeam> FindTeams(Project project)
        {
            var teamService = this.applicationContext.TfsTeamProjectCollection.GetService<TfsTeamService>();
            return teamService.QueryTeams(project.Guid.ToString());
        }

        /// <summary>
        /// Maps the team's backlog iteration path to a node, returning null when the path is empty,
        /// is the project root itself, or cannot be found.
        /// </summary>
        public Node FindTeamRootIteration(Project project, string teamId)
        {
            var teamSettings = this.FindTeamSettings(project.Uri.ToString(), teamId);
            string backlogIterationPath = teamSettings.BacklogIterationPath;

            if (String.IsNullOrEmpty(backlogIterationPath) || backlogIterationPath == project.Name)
            {
                return null;
            }

            try
            {
                // Strips the project name and its separator, so with project Proj the path
                // Proj\Sprint 1 is looked up as Sprint 1.
                return project.FindNodeInSubTree(backlogIterationPath.Remove(0, project.Name.Length + 1), Node.TreeType.Iteration);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public IEnumerable<Node> FindTeamIterations(Project project, string teamId, bool ignoreTeamClassification)
        {
            var rootIterations = this.FindTeamRootIterations(project, teamId, ignoreTeamClassification);
            return ListIterations(rootIterations);
        }

        public IEnumerable<int> FindTeamIterationIds(Project project)
        {
            return this.FindTeamIterationIds(project, string.Empty);
        }

        /// <summary>
        /// Runs lazily, so settings are fetched only when enumerated; the first id is the root
        /// iteration's, or the project id when no distinct root exists, followed by every
        /// configured iteration and all its descendants.
        /// </summary>
        public IEnumerable<int> FindTeamIterationIds(Project project, string teamId)
        {
            var rootIteration = this.FindTeamRootIteration(project, teamId);
            yield return rootIteration == null ? project.Id : rootIteration.Id;
            foreach (var iteration in FindTeamIterations(project, teamId, false))
            {
                yield return iteration.Id;
            }
        }

        public IEnumerable<Node> FindTeamRootIterations(Project project, string teamId, bool ignoreTeamClassification)
        {
            // When ignoring the team classification, the children of the backlog root are used, or
            // the project's top iteration nodes if no distinct root exists.
            if (ignoreTeamClassification)
            {
                var rootNode = this.FindTeamRootIteration(project, teamId);
                return rootNode == null || project.Id == rootNode.Id ? project.IterationRootNodes.Cast<Node>() : rootNode.ChildNodes.Cast<Node>();
            }
            
            var teamSettings = this.FindTeamSettings(project.Uri.ToString(), teamId);

            // Otherwise each configured iteration path becomes a node, and paths that fail to
            // resolve are dropped.
            return teamSettings.IterationPaths.Select(
                     ip => this.NodeFromPath(project, ip, Node.TreeType.Iteration))
                    .Where(n => n != null);
        }

        public bool TeamRootAreaIncludesChildren(Project project)
        {
            return this.TeamRootAreaIncludesChildren(project, string.Empty);
        }

        public bool TeamRootAreaIncludesChildren(Project project, string teamId)
        {
            var teamSettings = this.FindTeamSettings(project.Uri.ToString(), teamId);
            // SingleOrDefault throws if more than one team field value equals the project name;
            // when none matches, the method returns false.
            var projectTeamField = teamSettings.TeamFieldValues.SingleOrDefault(tfv => tfv.Value == project.Name);

            if (projectTeamField == null)
            {
                return false;        
            }

            return projectTeamField.IncludeChildren;
        }

        public IEnumerable<Node> FindTeamAreas(Project project, string teamId, bool ignoreTeamClassification)
        {
            // Both branches walk a node-to-flag map; at project level every root area is flagged
            // true so its whole subtree is listed, and Distinct removes nodes reached twice
            // through overlapping team areas.
            if (ignoreTeamClassification || this.TeamRootAreaIncludesChildren(project, teamId))
            {
                return ListAreas(project.AreaRootNodes.Cast<Node>().ToDictionary(n => n, n => true)).Distinct();
            }

            return ListAreas(this.FindTeamRootAreas(project, teamId)).Distinct();
        }

        public List<int> FindTeamAreaIds(Project project)
        {
            return this.FindTeamAreaIds(project, string.Empty, false);
        }

        public List<int> FindTeamAreaIds(Project project, string teamId, bool ignoreTeamClassification)
        {
            var ret = new List<int>();
            // An empty list is returned when the project's root area includes children; otherwise
            // the project id comes first, followed by the area ids.
            if (this.TeamRootAreaIncludesChildren(project, teamId))
            {
                return ret;
            }

            ret.Add(project.Id);
            ret.AddRange(this.FindTeamAreas(project, teamId, ignoreTeamClassification).Select(node => node.Id));
            return ret;
        }

        private Dictionary<Node, bool> FindTeamRootAreas(Project project, string teamId)
        {
            var teamSettings = this.FindTeamSettings(project.Uri.ToString(), teamId);
            var ret = new Dictionary<Node, bool>();
            // The project-level entry is skipped because TeamRootAreaIncludesChildren handles it;
            // if two values resolve to the same node, the later flag wins.
            foreach (TeamFieldValue t in teamSettings.TeamFieldValues.Where(tfv => tfv.Value != project.Name))
            {
                var n = this.NodeFromPath(project, t.Value, Node.TreeType.Area);
                if (n != null)
                {
                    ret[n] = t.IncludeChildren;
                }
            }

            return ret;
        }

        /// <summary>
        /// Pre-order depth-first walk yielding each node before its whole subtree.
        /// </summary>
        private static IEnumerable<Node> ListIterations(IEnumerable<Node> nodes)
        {
            foreach (var n in nodes)
            {
                yield return n;
                foreach (var n2 in ListIterations(n.ChildNodes.Cast<Node>()))
                {
                    yield return n2;
                }
            }
        }

        private static IEnumerable<Node> ListAreas(Dictionary<Node, bool> nodes)
        {
            foreach (var n in nodes)
            {
                yield return n.Key;
                // A false flag keeps the area but omits its children; the children of an included
                // area are flagged true, so the full subtree below it is listed.
                if (!n.Value) continue;
                foreach (Node n2 in ListAreas(n.Key.ChildNodes.Cast<Node>().ToDictionary(child => child, child => true)))
                {
                    yield return n2;
                }
            }
        }

        /// <summary>
        /// A non-empty teamId must be a Guid string, since Guid.Parse throws on any other text; an
        /// empty one falls back to the active or default team.
        /// </summary>
        private TeamSettings FindTeamSettings(string projectUri, string teamId)
        {
            if (!string.IsNullOrEmpty(teamId))
            {
                return this.FindTeamSettings(projectUri, System.Guid.Parse(teamId));
            }

            return this.FindTeamSettings(projectUri);
        }

        private TeamSettings FindTeamSettings(string projectUri)
        {
            // Only the current project can use the active team from the web context; any other
            // project uses its default team.
            var teamId = string.Equals(projectUri, this.applicationContext.Project.CurrentProject.Uri.ToString()) ? this.GetActiveTeamId(projectUri) : this.GetDefaultTeamId(projectUri);
            return this.FindTeamSettings(projectUri, teamId);
        }

        private TeamSettings FindTeamSettings(string projectUri, System.Guid teamId)
        {
            var teamSettingsCache = this.applicationContext.TeamSettings;

            // The cache is keyed by team Guid alone and nothing here removes entries, so each
            // team's settings are fetched from the server once.
            if (teamSettingsCache.ContainsKey(teamId))
            {
                return teamSettingsCache[teamId];
            }

            var service = this.applicationContext.TfsTeamProjectCollection.GetService<TeamSettingsConfigurationService>();
            var teamConfiguration = service.GetTeamConfigurations(new[] { teamId });
            // Only one team is requested, so the first returned configuration holds its settings;
            // First throws if none comes back.
            var ret = teamConfiguration.First().TeamSettings;

            teamSettingsCache[teamId] = ret;
            
            return ret;
        }

        private System.Guid GetActiveTeamId(string projectUri)
        {
            // With no web context available, the project's default team is used.
            if (this.applicationContext.TfsWebContext != null)
            {
                return this.applicationContext.TfsWebContext.Team.Identity.TeamFoundationId;
            }
            return GetDefaultTeamId(projectUri);
        }

        private System.Guid GetDefaultTeamId(string projectUri)
        {
            var teamService = this.applicationContext.TfsTeamProjectCollection.GetService<TfsTeamService>();
            return teamService.GetDefaultTeamId(projectUri);
        }

        /// <summary>
        /// Uses the same prefix stripping as FindTeamRootIteration; a path shorter than the prefix,
        /// or one that is not found, yields null because any exception is swallowed.
        /// </summary>
        private Node NodeFromPath(Project project, string path, Node.TreeType treeType)
        {
            try
            {
                return project.FindNodeInSubTree(path.Remove(0, project.Name.Length + 1), treeType);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
