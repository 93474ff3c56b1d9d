using System.Collections.Generic;

namespace Pelvorix.AldaVio.Core.Tfs.Adapter
{
    /// <summary>
    /// Writes the WIQL of the parent and child link queries. A child query follows the forward end
    /// of the hierarchy (parent to child), a parent query the reverse end (child to parent);
    /// IncludeRelated adds the related links.
    /// </summary>
    public static class WiqlLinkQueryBuilder
    {
        private const string Source = "Source";
        private const string Target = "Target";
        private const string HierarchyForward = "System.LinkTypes.Hierarchy-Forward";
        private const string HierarchyReverse = "System.LinkTypes.Hierarchy-Reverse";
        private const string Related = "System.LinkTypes.Related";

        public static MultiLinkQuery Build(ParentWorkItemQuery query)
        {
            var conditions = new List<string>();

            // Every source condition uses the same project as the target conditions below, so
            // links never cross projects.
            WiqlBuilder.Equal(conditions, Source, "System.TeamProject", query.Project);
            WiqlBuilder.In(conditions, Source, "System.WorkItemType", query.SourceTypes);
            WiqlBuilder.NotEqual(conditions, Source, "System.State", query.ExcludedSourceStates);
            // Each constraint becomes its own condition on the source item.
            foreach (var constraint in query.Constraints) WiqlBuilder.Constraint(conditions, Source, constraint);
            WiqlBuilder.Paths(conditions, Source, "System.AreaPath", query.SourceAreaPaths, query.SourceUnderAreaPaths);
            WiqlBuilder.Paths(conditions, Source, "System.IterationPath", query.SourceIterationPaths, query.SourceUnderIterationPaths);

            // From the source, the reverse hierarchy end points to its parent, so the targets are
            // the parents.
            conditions.Add(LinkType(HierarchyReverse, query.IsRelatedIncluded));

            WiqlBuilder.Equal(conditions, Target, "System.TeamProject", query.Project);
            WiqlBuilder.In(conditions, Target, "System.WorkItemType", query.TargetTypes);
            WiqlBuilder.NotEqual(conditions, Target, "System.State", query.ExcludedTargetStates);
            WiqlBuilder.Paths(conditions, Target, "System.AreaPath", query.TargetAreaPaths, query.TargetUnderAreaPaths);
            WiqlBuilder.Paths(conditions, Target, "System.IterationPath", query.TargetIterationPaths, query.TargetUnderIterationPaths);

            // MustContain returns the sources with at least one matching link. DoesNotContain
            // returns the sources with none.
            var mode = query.IsDoesNotContain ? "DoesNotContain" : "MustContain";
            return new MultiLinkQuery(WiqlBuilder.Select(query.Fields) + " FROM WorkItemLinks" + WiqlBuilder.Where(conditions) + " MODE (" + mode + ")");
        }

        public static MultiLinkQuery Build(ChildWorkItemQuery query)
        {
            var conditions = new List<string>();

            WiqlBuilder.Equal(conditions, Source, "System.TeamProject", query.Project);
            // With no SourceIds there is no id condition, so children of every source in the
            // project match.
            if (query.SourceIds.Count > 0) WiqlBuilder.In(conditions, Source, "System.Id", query.SourceIds);

            conditions.Add(LinkType(HierarchyForward, query.IsRelatedIncluded));

            WiqlBuilder.Equal(conditions, Target, "System.TeamProject", query.Project);
            WiqlBuilder.In(conditions, Target, "System.WorkItemType", query.TargetTypes);
            WiqlBuilder.NotEqual(conditions, Target, "System.State", query.ExcludedTargetStates);
            // The child query has no under-path lists, so an empty set is passed for them.
            WiqlBuilder.Paths(conditions, Target, "System.AreaPath", query.TargetAreaPaths, new string[0]);
            WiqlBuilder.Paths(conditions, Target, "System.IterationPath", query.TargetIterationPaths, new string[0]);

            return new MultiLinkQuery(WiqlBuilder.Select(query.Fields) + " FROM WorkItemLinks" + WiqlBuilder.Where(conditions) + " MODE (MustContain)");
        }

        private static string LinkType(string hierarchyEnd, bool includeRelated)
        {
            var condition = "[System.Links.LinkType] = '" + hierarchyEnd + "'";
            // The parentheses keep the OR together among the other conditions. For example,
            // ([System.Links.LinkType] = 'System.LinkTypes.Hierarchy-Forward' OR
            // [System.Links.LinkType] = 'System.LinkTypes.Related').
            return includeRelated ? "(" + condition + " OR [System.Links.LinkType] = '" + Related + "')" : condition;
        }
    }
}
