namespace Pelvorix.AldaVio.Core.Common
{
    using System.Collections.Generic;
    using System.Linq;
    using Pelvorix.AldaVio.Core.Configuration;
    using Pelvorix.AldaVio.Core.Tfs;

    /// <summary>
    /// Static builders that apply the same project, hidden-state, ranking and team filters to every
    /// kind of work item query.
    /// </summary>
    public class GeneralQueryBuilder
    {
        /// <summary>
        /// Build a query for finding all the filtered work items given a single WIT to return.
        /// </summary>
        /// <param name="projectConfig">The project configuration.</param>
        /// <param name="teamRestrictions">List of area restrictions to be applied by the query.</param>
        /// <param name="workItemType">Work item type to be returned.</param>
        /// <param name="fields">Fields to return with the results.</param>
        /// <returns>The query built to satisfy the passed in parameters.</returns>
        public static WorkItemQuery BuildAllWorkItemQuery(
            ProjectConfiguration projectConfig,
            TeamRestriction teamRestrictions,
            string workItemType,
            IEnumerable<string> fields)
        {
            // Delegates to the type-list overload, so the result is ordered by the ranking field;
            // the extra fields are added afterwards.
            var query =
                BuildAllWorkItemQuery(projectConfig, teamRestrictions, new List<string>() { workItemType });

            // A null fields sequence throws here; pass an empty one to add no fields.
            foreach (var f in fields)
            {
                query.IncludeField(f);
            }

            return query;
        }

        /// <summary>
        /// Build a query for finding all the filtered work items that are associated with
        /// the given ids list.
        /// </summary>
        /// <param name="projectConfig">The project configuration.</param>
        /// <param name="teamRestrictions">List of area restrictions to be applied by the query.</param>
        /// <param name="ids">Ids of work items that will be included in the results.</param>
        /// <param name="fields">Fields to return with the results.</param>
        /// <returns>The query built to satisfy the passed in parameters.</returns>
        public static WorkItemQuery BuildAllWorkItemQuery(
            ProjectConfiguration projectConfig,
            TeamRestriction teamRestrictions,
            IEnumerable<int> ids,
            IEnumerable<string> fields)
        {
            // This overload selects by id and adds no type filter and no ordering, unlike the
            // type-list overload.
            var query = new WorkItemQuery()
                                .IncludeField(projectConfig.RankingField)
                                .InProject(projectConfig.ProjectName)
                                .ExcludeState(projectConfig.HiddenState)
                                .InIds(ids);

            // A null restriction means no area or iteration filter at all, so every area in the
            // project is returned.
            if (teamRestrictions != null)
            {
                // Each restriction area and iteration is added to the query, so an empty list adds
                // no filter for that kind.
                teamRestrictions.Areas.ForEach(a => query.IncludeAreaPath(a.Path));
                teamRestrictions.Iterations.ForEach(i => query.IncludeIterationPath(i.Path));
            }

            foreach (var f in fields)
            {
                query.IncludeField(f);
            }

            return query;
        }

        /// <summary>
        /// Build a query for finding all the filtered work items given a list of types that might
        /// be found.
        /// </summary>
        /// <param name="projectConfig">The project configuration.</param>
        /// <param name="teamRestrictions">List of area restrictions to be applied by the query.</param>
        /// <param name="workItemTypes">List of work item types that will be returned - a union of each type is returned.</param>
        /// <returns>The query built to satisfy the passed in parameters.</returns>
        public static WorkItemQuery BuildAllWorkItemQuery(
            ProjectConfiguration projectConfig,
            TeamRestriction teamRestrictions,
            IEnumerable<string> workItemTypes)
        {
            // Ordering by the ranking field keeps results in backlog rank order; the same field is
            // also returned.
            var query = new WorkItemQuery()
                                .IncludeField(projectConfig.RankingField)
                                .InProject(projectConfig.ProjectName)
                                .ExcludeState(projectConfig.HiddenState)
                                .OrderBy(projectConfig.RankingField);

            // Every given type is added, so the result is the union of all of them; the hidden
            // state is excluded for each.
            foreach (string witn in workItemTypes)
            {
                query.IncludeWorkItemType(witn);
            }

            if (teamRestrictions != null)
            {
                teamRestrictions.Areas.ForEach(a => query.IncludeAreaPath(a.Path));
                teamRestrictions.Iterations.ForEach(i => query.IncludeIterationPath(i.Path));
            }

            return query;
        }

        /// <summary>
        /// Build a query for finding all the filtered work items for a given parent id
        /// given a single WIT to return.
        /// </summary>
        /// <param name="parentId">ID of the parent item to evaluate the children of.</param>
        /// <param name="projectConfig">The project configuration.</param>
        /// <param name="teamRestrictions">List of area restrictions to be applied by the query.</param>
        /// <param name="workItemType">Work item type to be returned.</param>
        /// <param name="fields">Fields to return with the results.</param>
        /// <returns>The query built to satisfy the passed in parameters.</returns>
        public static ChildWorkItemQuery BuildChildWorkItemQuery(
            int parentId,
            ProjectConfiguration projectConfig,
            TeamRestriction teamRestrictions,
            string workItemType,
            IEnumerable<string> fields)
        {
            var query =
                BuildChildWorkItemQuery(parentId, projectConfig, teamRestrictions, new List<string>() { workItemType });

            foreach (var f in fields)
            {
                query.IncludeField(f);
            }

            return query;
        }

        /// <summary>
        /// Build a query for finding all the filtered work items for a given parent id
        /// given a list of types that might be found.
        /// </summary>
        /// <param name="parentId">ID of the parent item to evaluate the children of.</param>
        /// <param name="projectConfig">The project configuration.</param>
        /// <param name="teamRestrictions">List of area restrictions to be applied by the query.</param>
        /// <param name="workItemTypes">List of work item types that will be returned - a union of each type is returned.</param>
        /// <returns>The query built to satisfy the passed in parameters.</returns>
        public static ChildWorkItemQuery BuildChildWorkItemQuery(
            int parentId,
            ProjectConfiguration projectConfig,
            TeamRestriction teamRestrictions,
            IEnumerable<string> workItemTypes)
        {
            // Filters apply to the target side of the link, so the parent itself is matched only
            // by id and not by area, iteration or state.
            var query = new ChildWorkItemQuery()
                                .ForSource(parentId)
                                .IncludeField(projectConfig.RankingField)
                                .InProject(projectConfig.ProjectName)
                                .ExcludeTargetState(projectConfig.HiddenState);

            foreach (string witn in workItemTypes)
            {
                query.IncludeTargetType(witn);
            }

            // Restrictions only narrow the children; a child outside the team areas is left out
            // even when the parent is shown.
            if (teamRestrictions != null)
            {
                teamRestrictions.Areas.ForEach(a => query.IncludeTargetAreaPath(a.Path));
                teamRestrictions.Iterations.ForEach(i => query.IncludeTargetIterationPath(i.Path));
            }

            return query;
        }

        /// <summary>
        /// Build a query for finding parent items related to the given work items.
        /// </summary>
        /// <param name="projectConfig">The project configuration (including hidden states we shouldn't see).</param>
        /// <param name="teamRestrictions">The team restriction to filter IDs with.</param>
        /// <param name="workItemTypes">Work item types for possible parents.</param>
        /// <param name="iterationPath">a specific iteration path for both sides; handly for summary status query ONLY</param>
        /// <param name="areaPath">a specific area path for both sides; handly for summary status query ONLY</param>
        /// <returns>The query built to satisfy the passed in parameters.</returns>
        public static ParentWorkItemQuery BuildParentWorkItemQuery(
            ProjectConfiguration projectConfig,
            TeamRestriction teamRestrictions,
            IEnumerable<string> workItemTypes,
            string iterationPath,
            string areaPath)
        {
            // Materialized once because the same sequence is passed as both source and target
            // types and would otherwise be enumerated twice.
            var workItemTypeArray = workItemTypes as string[] ?? workItemTypes.ToArray();

            // The same types, iteration and area are used on both sides, so parent and child must
            // match the same filters.
            return BuildParentWorkItemQuery(projectConfig, teamRestrictions, workItemTypeArray, workItemTypeArray, iterationPath, iterationPath, areaPath, areaPath);
        }

        /// <summary>
        /// Build a query for finding parent items related to the given work items.
        /// </summary>
        /// <param name="projectConfig">The project configuration (including hidden states we shouldn't see).</param>
        /// <param name="teamRestrictions">The team restriction to filter IDs with.</param>
        /// <param name="sourceWorkItemTypes">The work item type of the work item that has the relationship</param>
        /// <param name="targetWorkItemTypes">Work item types for possible parents.</param>
        /// <param name="sourceIterationPath">iteration path for the work item that has the relationship</param>
        /// <param name="targeIterationPath">iteration path for the parent work item</param>
        /// <param name="sourceAreaPath">area path for the work item that has the relationship</param>
        /// <param name="targeAreaPath">area path for the parent work item</param>
        /// <param name="constraint">The constraint to be applied to the ID.</param>
        /// <param name="includeRelatedLinks">Include related links to the returning queried information.</param>
        /// <returns>The query built to satisfy the passed in parameters.</returns>
        public static ParentWorkItemQuery BuildParentWorkItemQuery(
            ProjectConfiguration projectConfig,
            TeamRestriction teamRestrictions,
            IEnumerable<string> sourceWorkItemTypes,
            IEnumerable<string> targetWorkItemTypes,
            string sourceIterationPath,
            string targeIterationPath,
            string sourceAreaPath,
            string targeAreaPath,
            FieldValueConstraint constraint = null,
            bool includeRelatedLinks = false)
        {
            // Hidden-state items are removed from both ends of the link, so a hidden parent does
            // not surface its children and the reverse.
            var query = new ParentWorkItemQuery()
                                .ExcludeSourceState(projectConfig.HiddenState)
                                .ExcludeTargetState(projectConfig.HiddenState)
                                .InProject(projectConfig.ProjectName);

            // A null constraint leaves the ids unconstrained.
            if (constraint != null)
            {
                query.ConstrainFieldTo(constraint);
            }

            if (includeRelatedLinks)
            {
                query.IncludeRelated();
            }

            foreach (var swit in sourceWorkItemTypes)
            {
                query.IncludeSourceType(swit);
            }

            foreach (var twit in targetWorkItemTypes)
            {
                query.IncludeTargetType(twit);
            }

            // A null or whitespace path skips that filter rather than matching an empty path.
            if (!string.IsNullOrWhiteSpace(sourceIterationPath))
            {
                query.SourceUnderIterationPath(sourceIterationPath);
            }

            if (!string.IsNullOrWhiteSpace(targeIterationPath))
            {
                query.TargetUnderIterationPath(targeIterationPath);
            }

            if (!string.IsNullOrWhiteSpace(sourceAreaPath))
            {
                query.SourceUnderAreaPath(sourceAreaPath);
            }

            if (!string.IsNullOrWhiteSpace(targeAreaPath))
            {
                query.TargetUnderAreaPath(targeAreaPath);
            }

            // Team restrictions are applied to both sides, in addition to any explicit under-path
            // filters above.
            if (teamRestrictions != null)
            {
                teamRestrictions.Areas.ForEach(a => query.IncludeSourceAreaPath(a.Path));
                teamRestrictions.Iterations.ForEach(i => query.IncludeSourceIterationPath(i.Path));
                teamRestrictions.Areas.ForEach(a => query.IncludeTargetAreaPath(a.Path));
                teamRestrictions.Iterations.ForEach(i => query.IncludeTargetIterationPath(i.Path));
            }

            return query;
        }

        /// <summary>
        /// Build a query for finding all the filtered work items for a given with no parent relations.
        /// </summary>
        /// <param name="projectConfig">The project configuration.</param>
        /// <param name="teamRestrictions">The team restriction to filter IDs with.</param>
        /// <param name="workItemType">Work item type to be returned.</param>
        /// <param name="fields">Fields to return with the results.</param>
        /// <returns>The query built to satisfy the passed in parameters.</returns>
        public static ParentWorkItemQuery BuildOrphanItemQuery(
            ProjectConfiguration projectConfig,
            TeamRestriction teamRestrictions,
            string workItemType,
            IEnumerable<string> fields)
        {
            // Builds on the parent-link query, so the ranking field and source-side team filters
            // are already in place.
            var query =
                BuildOrphanItemQuery(projectConfig, teamRestrictions, new List<string>() { workItemType });

            foreach (var f in fields)
            {
                query.IncludeField(f);
            }

            return query;
        }

        /// <summary>
        /// Build a query for finding all the filtered work items for a given with no parent relations.
        /// </summary>
        /// <param name="projectConfig">The project configuration.</param>
        /// <param name="teamRestrictions">The team restriction to filter IDs with.</param>
        /// <param name="workItemTypes">Work item types to be returned.</param>
        /// <returns>The query built to satisfy the passed in parameters.</returns>
        public static ParentWorkItemQuery BuildOrphanItemQuery(
            ProjectConfiguration projectConfig,
            TeamRestriction teamRestrictions,
            IEnumerable<string> workItemTypes)
        {
            // Reuses the parent query and turns it into a does-not-contain link query, which
            // yields items without a matching parent link.
            return BuildParentWorkItemQuery(projectConfig, teamRestrictions, workItemTypes)
                        .DoesNotContain();
        }

        /// <summary>
        /// Build a query for finding all the work items that contain a relationship to a parent work item given
        /// a single WIT to return.
        /// </summary>
        /// <param name="projectConfig">The project configuration.</param>
        /// <param name="teamRestrictions">The team restriction to filter IDs with.</param>
        /// <param name="workItemType">Children work item type.</param>
        /// <param name="fields">Fields to return with the results.</param>
        /// <returns>The query built to satisfy the passed in parameters.</returns>
        public static ParentWorkItemQuery BuildParentWorkItemQuery(
            ProjectConfiguration projectConfig,
            TeamRestriction teamRestrictions,
            string workItemType,
            IEnumerable<string> fields)
        {
            var query =
                BuildParentWorkItemQuery(projectConfig, teamRestrictions, new List<string>() { workItemType });

            foreach (var f in fields)
            {
                query.IncludeField(f);
            }

            return query;
        }

        /// <summary>
        /// Build a query for finding all the work items that contain a relationship to a parent work item given
        /// a list of types that might be found.
        /// </summary>
        /// <param name="projectConfig">The project configuration.</param>
        /// <param name="teamRestrictions">The team restriction to filter IDs with.</param>
        /// <param name="workItemTypes">Children work item types.</param>
        /// <returns>The query built to satisfy the passed in parameters.</returns>
        public static ParentWorkItemQuery BuildParentWorkItemQuery(
            ProjectConfiguration projectConfig,
            TeamRestriction teamRestrictions,
            IEnumerable<string> workItemTypes)
        {
            // No target type or target restriction is set here, so any parent type in any area
            // counts.
            var query = new ParentWorkItemQuery()
                                .ExcludeSourceState(projectConfig.HiddenState)
                                .ExcludeTargetState(projectConfig.HiddenState)
                                .IncludeField(projectConfig.RankingField)
                                .InProject(projectConfig.ProjectName);

            foreach (string type in workItemTypes)
            {
                query.IncludeSourceType(type);
            }

            // Only the source side is restricted to the team; the parent may lie outside the team
            // areas.
            if (teamRestrictions != null)
            {
                teamRestrictions.Areas.ForEach(a => query.IncludeSourceAreaPath(a.Path));
                teamRestrictions.Iterations.ForEach(i => query.IncludeSourceIterationPath(i.Path));
            }

            return query;
        }
    }
}
