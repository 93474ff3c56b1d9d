/*
 * Builds the work-item queries that the product-management views run: children of features,
 * features under initiatives, top-level initiatives, and features lacking an initiative parent.
 * Each method starts a new query object and chains fluent calls. Those calls take their type
 * names, hidden state, ranking field and project from the ProjectConfiguration, and the method
 * returns the query for the caller to run. Methods that take a TeamRestriction add its area and
 * iteration paths only when it is not null, so a null restriction leaves the query unrestricted by
 * area and iteration. No state is kept between calls.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.Tfs;

namespace Pelvorix.AldaVio.Core.ProductManagement
{
    public class QueryBuilder
    {
        /// <summary>
        /// The single feature id is the source, and targets are limited to the configured child
        /// work item types with the hidden state excluded. IncludeRelated is added here but not in
        /// the feature or initiative queries.
        /// </summary>
        public static ChildWorkItemQuery BuildFeatureChildrenQuery(int parentFeatureId, ProjectConfiguration projectConfig)
        {
            return new ChildWorkItemQuery()
                .ForSource(parentFeatureId)
                .IncludeTargetType(projectConfig.FeatureChildWorkItems)
                .ExcludeTargetState(projectConfig.HiddenState)
                .IncludeField(projectConfig.RankingField)
                .IncludeRelated()
                .InProject(projectConfig.ProjectName);
        }
        
        /// <summary>
        /// Sets the same options as the single-id overload, then calls ForSource once per id on the
        /// same query object. An empty sequence means ForSource is never called.
        /// </summary>
        public static ChildWorkItemQuery BuildFeatureChildrenQuery(IEnumerable<int> parentFeatureId, ProjectConfiguration projectConfig)
        {
            var childWorkItemQuery = new ChildWorkItemQuery()
                .IncludeTargetType(projectConfig.FeatureChildWorkItems)
                .ExcludeTargetState(projectConfig.HiddenState)
                .IncludeField(projectConfig.RankingField)
                .IncludeRelated()
                .InProject(projectConfig.ProjectName);

            foreach (var featureId in parentFeatureId)
            {
                childWorkItemQuery.ForSource(featureId);
            }

            return childWorkItemQuery;
        }
        
        public static ChildWorkItemQuery BuildFeatureQuery(int parentInitiativeId, ProjectConfiguration projectConfig, TeamRestriction teamRestrictions)
        {
            // Wraps the one id in an array so both overloads build the same query.
            return BuildFeatureQuery(new[] {parentInitiativeId}, projectConfig, teamRestrictions);
        }

        public static ChildWorkItemQuery BuildFeatureQuery(
            int[] parentInitiativeIds, 
            ProjectConfiguration projectConfig,
            TeamRestriction teamRestrictions)
        {
            // Unlike the children queries, the whole id array goes to a single ForSource call and
            // IncludeRelated is not added.
            var childWorkItemQuery = new ChildWorkItemQuery()
                .ForSource(parentInitiativeIds)
                .IncludeTargetType(projectConfig.FeatureWorkItemType)
                .ExcludeTargetState(projectConfig.HiddenState)
                .IncludeField(projectConfig.RankingField)
                .InProject(projectConfig.ProjectName);

            // The restriction paths are applied to the target side, which is the features, not
            // their parent initiatives.
            if (teamRestrictions != null)
            {
                teamRestrictions.Areas.ForEach(a => childWorkItemQuery.IncludeTargetAreaPath(a.Path));
                teamRestrictions.Iterations.ForEach(i => childWorkItemQuery.IncludeTargetIterationPath(i.Path));
            }
            
            return childWorkItemQuery;
        }

        /// <summary>
        /// Initiatives are queried directly rather than through a link, so this is a plain
        /// WorkItemQuery filtered by type and state and ordered by the ranking field.
        /// </summary>
        public static WorkItemQuery BuildInitiativeQuery(ProjectConfiguration projectConfig, TeamRestriction teamRestrictions)
        {
            var query = new WorkItemQuery()
                .IncludeField(projectConfig.RankingField)
                .InProject(projectConfig.ProjectName)
                .ExcludeState(projectConfig.HiddenState)
                .IncludeWorkItemType(projectConfig.InitiativeWorkItemType)
                .OrderBy(projectConfig.RankingField);

            if (teamRestrictions != null)
            {
                teamRestrictions.Areas.ForEach(a => query.IncludeAreaPath(a.Path));
                teamRestrictions.Iterations.ForEach(i => query.IncludeIterationPath(i.Path));
            }
            
            return query;
        }

        /// <summary>
        /// The restriction is applied to the source side (the features) only; the initiative target
        /// is filtered just by type and hidden state.
        /// </summary>
        public static ParentWorkItemQuery BuildOrphanedFeatureQuery(ProjectConfiguration projectConfig, TeamRestriction teamRestrictions)
        {
            var query = new ParentWorkItemQuery()
                .DoesNotContain()
                .IncludeSourceType(projectConfig.FeatureWorkItemType)
                .ExcludeSourceState(projectConfig.HiddenState)
                .IncludeTargetType(projectConfig.InitiativeWorkItemType)
                .ExcludeTargetState(projectConfig.HiddenState)
                .IncludeField(projectConfig.RankingField)
                .InProject(projectConfig.ProjectName);

            if (teamRestrictions != null)
            {
                teamRestrictions.Areas.ForEach(a => query.IncludeSourceAreaPath(a.Path));
                teamRestrictions.Iterations.ForEach(i => query.IncludeSourceIterationPath(i.Path));
            }

            return query;
        }
    }
}
