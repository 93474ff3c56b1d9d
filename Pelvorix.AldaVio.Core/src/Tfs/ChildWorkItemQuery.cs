using System.Collections.Generic;

namespace Pelvorix.AldaVio.Core.Tfs
{
    /// <summary>
    /// A link query from parent items (the sources) to their children (the targets); each method
    /// returns the query. Target filters narrow the children only.
    /// </summary>
    public class ChildWorkItemQuery
    {
        /// <summary>
        /// All lists start empty and never null, so Build can test Count directly.
        /// </summary>
        public ChildWorkItemQuery()
        {
            SourceIds = new List<int>();
            TargetTypes = new List<string>();
            ExcludedTargetStates = new List<string>();
            Fields = new List<string>();
            TargetAreaPaths = new List<string>();
            TargetIterationPaths = new List<string>();
        }

        /// <summary>
        /// Null until InProject is called. Build uses it for both sources and targets.
        /// </summary>
        public string Project { get; private set; }

        /// <summary>
        /// An empty list means no id filter, so every parent in the project is a source.
        /// </summary>
        public List<int> SourceIds { get; private set; }

        public List<string> TargetTypes { get; private set; }

        public List<string> ExcludedTargetStates { get; private set; }

        public List<string> Fields { get; private set; }

        /// <summary>
        /// These paths filter the children only. Build passes no under-paths for a child query.
        /// </summary>
        public List<string> TargetAreaPaths { get; private set; }

        public List<string> TargetIterationPaths { get; private set; }

        /// <summary>
        /// Related links are followed besides the parent-child links.
        /// </summary>
        public bool IsRelatedIncluded { get; private set; }

        /// <summary>
        /// The query is changed in place and returned. Reusing one instance keeps the ids added
        /// before.
        /// </summary>
        public ChildWorkItemQuery ForSource(int sourceId)
        {
            // Duplicates are ignored, and the first-added order is kept.
            if (!SourceIds.Contains(sourceId)) SourceIds.Add(sourceId);
            return this;
        }

        public ChildWorkItemQuery ForSource(int[] sourceIds)
        {
            foreach (int sourceId in sourceIds) ForSource(sourceId);
            return this;
        }

        public ChildWorkItemQuery IncludeTargetType(string workItemType)
        {
            WorkItemQuery.Add(TargetTypes, workItemType);
            return this;
        }

        public ChildWorkItemQuery IncludeTargetType(IEnumerable<string> workItemTypes)
        {
            foreach (string workItemType in workItemTypes) IncludeTargetType(workItemType);
            return this;
        }

        public ChildWorkItemQuery ExcludeTargetState(string state)
        {
            WorkItemQuery.Add(ExcludedTargetStates, state);
            return this;
        }

        public ChildWorkItemQuery IncludeField(string fieldName)
        {
            WorkItemQuery.Add(Fields, fieldName);
            return this;
        }

        public ChildWorkItemQuery IncludeRelated()
        {
            IsRelatedIncluded = true;
            return this;
        }

        public ChildWorkItemQuery InProject(string projectName)
        {
            Project = projectName;
            return this;
        }

        public ChildWorkItemQuery IncludeTargetAreaPath(string areaPath)
        {
            WorkItemQuery.Add(TargetAreaPaths, areaPath);
            return this;
        }

        public ChildWorkItemQuery IncludeTargetIterationPath(string iterationPath)
        {
            WorkItemQuery.Add(TargetIterationPaths, iterationPath);
            return this;
        }
    }
}
