using System.Collections.Generic;

namespace Pelvorix.AldaVio.Core.Tfs
{
    /// <summary>
    /// A flat work item query built step by step; each method returns the query. Values of one
    /// kind (types, ids, paths) are alternatives, the kinds are combined.
    /// </summary>
    public class WorkItemQuery
    {
        public WorkItemQuery()
        {
            Fields = new List<string>();
            ExcludedStates = new List<string>();
            WorkItemTypes = new List<string>();
            OrderByFields = new List<string>();
            AreaPaths = new List<string>();
            IterationPaths = new List<string>();
            UnderAreaPaths = new List<string>();
            UnderIterationPaths = new List<string>();
        }

        public string Project { get; private set; }

        public List<string> Fields { get; private set; }

        public List<string> ExcludedStates { get; private set; }

        /// <summary>
        /// Null when the query is not limited to ids; an empty list matches no item.
        /// </summary>
        public List<int> Ids { get; private set; }

        public List<string> WorkItemTypes { get; private set; }

        public List<string> OrderByFields { get; private set; }

        public List<string> AreaPaths { get; private set; }

        public List<string> IterationPaths { get; private set; }

        public List<string> UnderAreaPaths { get; private set; }

        public List<string> UnderIterationPaths { get; private set; }

        public WorkItemQuery InProject(string projectName)
        {
            Project = projectName;
            return this;
        }

        public WorkItemQuery IncludeField(string fieldName)
        {
            Add(Fields, fieldName);
            return this;
        }

        public WorkItemQuery ExcludeState(string state)
        {
            Add(ExcludedStates, state);
            return this;
        }

        public WorkItemQuery InIds(IEnumerable<int> ids)
        {
            if (Ids == null) Ids = new List<int>();
            Ids.AddRange(ids);
            return this;
        }

        public WorkItemQuery IncludeWorkItemType(string workItemType)
        {
            Add(WorkItemTypes, workItemType);
            return this;
        }

        public WorkItemQuery OrderBy(string fieldName)
        {
            Add(OrderByFields, fieldName);
            return this;
        }

        /// <summary>
        /// Items whose area path is exactly this path.
        /// </summary>
        public WorkItemQuery IncludeAreaPath(string areaPath)
        {
            Add(AreaPaths, areaPath);
            return this;
        }

        /// <summary>
        /// Items whose iteration path is exactly this path.
        /// </summary>
        public WorkItemQuery IncludeIterationPath(string iterationPath)
        {
            Add(IterationPaths, iterationPath);
            return this;
        }

        /// <summary>
        /// Items in this area or below it.
        /// </summary>
        public WorkItemQuery UnderAreaPath(string areaPath)
        {
            Add(UnderAreaPaths, areaPath);
            return this;
        }

        /// <summary>
        /// Items in this iteration or below it.
        /// </summary>
        public WorkItemQuery UnderIterationPath(string iterationPath)
        {
            Add(UnderIterationPaths, iterationPath);
            return this;
        }

        /// <summary>
        /// Blank values add nothing, and a value is kept once.
        /// </summary>
        internal static void Add(List<string> values, string value)
        {
            if (!string.IsNullOrWhiteSpace(value) && !values.Contains(value)) values.Add(value);
        }
    }
}
