using System.Collections.Generic;

namespace Pelvorix.AldaVio.Core.Tfs
{
    /// <summary>
    /// A link query from items (the sources) to their parents (the targets); each method returns
    /// the query. By default only sources that have a matching parent are found; DoesNotContain
    /// turns it into a search for sources without one.
    /// </summary>
    public class ParentWorkItemQuery
    {
        /// <summary>
        /// All lists start empty and never null, so Build reads them without checks.
        /// </summary>
        public ParentWorkItemQuery()
        {
            SourceTypes = new List<string>();
            ExcludedSourceStates = new List<string>();
            TargetTypes = new List<string>();
            ExcludedTargetStates = new List<string>();
            Fields = new List<string>();
            Constraints = new List<FieldValueConstraint>();
            SourceUnderIterationPaths = new List<string>();
            TargetUnderIterationPaths = new List<string>();
            SourceUnderAreaPaths = new List<string>();
            TargetUnderAreaPaths = new List<string>();
            SourceAreaPaths = new List<string>();
            SourceIterationPaths = new List<string>();
            TargetAreaPaths = new List<string>();
            TargetIterationPaths = new List<string>();
        }

        /// <summary>
        /// Null until InProject is called. Build applies it to both sources and targets.
        /// </summary>
        public string Project { get; private set; }

        /// <summary>
        /// True for the sources that have no matching parent.
        /// </summary>
        public bool IsDoesNotContain { get; private set; }

        /// <summary>
        /// Related links are followed besides the reverse hierarchy links.
        /// </summary>
        public bool IsRelatedIncluded { get; private set; }

        public List<string> SourceTypes { get; private set; }

        /// <summary>
        /// Each state becomes a not-equal condition on the source item.
        /// </summary>
        public List<string> ExcludedSourceStates { get; private set; }

        public List<string> TargetTypes { get; private set; }

        /// <summary>
        /// Each state becomes a not-equal condition on the parent item.
        /// </summary>
        public List<string> ExcludedTargetStates { get; private set; }

        public List<string> Fields { get; private set; }

        /// <summary>
        /// Constraints on the source items' fields.
        /// </summary>
        public List<FieldValueConstraint> Constraints { get; private set; }

        /// <summary>
        /// Build passes this with SourceIterationPaths in one Paths call for System.IterationPath.
        /// </summary>
        public List<string> SourceUnderIterationPaths { get; private set; }

        public List<string> TargetUnderIterationPaths { get; private set; }

        /// <summary>
        /// Build passes this with SourceAreaPaths in one Paths call for System.AreaPath.
        /// </summary>
        public List<string> SourceUnderAreaPaths { get; private set; }

        /// <summary>
        /// Build passes this with TargetAreaPaths in one Paths call for System.AreaPath.
        /// </summary>
        public List<string> TargetUnderAreaPaths { get; private set; }

        public List<string> SourceAreaPaths { get; private set; }

        public List<string> SourceIterationPaths { get; private set; }

        public List<string> TargetAreaPaths { get; private set; }

        public List<string> TargetIterationPaths { get; private set; }

        /// <summary>
        /// Once set, nothing here clears it. A reused query stays in DoesNotContain mode.
        /// </summary>
        public ParentWorkItemQuery DoesNotContain()
        {
            IsDoesNotContain = true;
            return this;
        }

        public ParentWorkItemQuery IncludeSourceType(string workItemType)
        {
            WorkItemQuery.Add(SourceTypes, workItemType);
            return this;
        }

        public ParentWorkItemQuery ExcludeSourceState(string state)
        {
            WorkItemQuery.Add(ExcludedSourceStates, state);
            return this;
        }

        public ParentWorkItemQuery IncludeTargetType(string workItemType)
        {
            WorkItemQuery.Add(TargetTypes, workItemType);
            return this;
        }

        public ParentWorkItemQuery ExcludeTargetState(string state)
        {
            WorkItemQuery.Add(ExcludedTargetStates, state);
            return this;
        }

        public ParentWorkItemQuery IncludeField(string fieldName)
        {
            WorkItemQuery.Add(Fields, fieldName);
            return this;
        }

        public ParentWorkItemQuery InProject(string projectName)
        {
            Project = projectName;
            return this;
        }

        /// <summary>
        /// Once set, nothing here clears it, as with DoesNotContain.
        /// </summary>
        public ParentWorkItemQuery IncludeRelated()
        {
            IsRelatedIncluded = true;
            return this;
        }

        /// <summary>
        /// Added straight to the list, unlike the other lists, so a repeated constraint is kept
        /// twice.
        /// </summary>
        public ParentWorkItemQuery ConstrainFieldTo(FieldValueConstraint constraint)
        {
            Constraints.Add(constraint);
            return this;
        }

        public ParentWorkItemQuery SourceUnderIterationPath(string iterationPath)
        {
            WorkItemQuery.Add(SourceUnderIterationPaths, iterationPath);
            return this;
        }

        public ParentWorkItemQuery TargetUnderIterationPath(string iterationPath)
        {
            WorkItemQuery.Add(TargetUnderIterationPaths, iterationPath);
            return this;
        }

        public ParentWorkItemQuery SourceUnderAreaPath(string areaPath)
        {
            WorkItemQuery.Add(SourceUnderAreaPaths, areaPath);
            return this;
        }

        public ParentWorkItemQuery TargetUnderAreaPath(string areaPath)
        {
            WorkItemQuery.Add(TargetUnderAreaPaths, areaPath);
            return this;
        }

        public ParentWorkItemQuery IncludeSourceAreaPath(string areaPath)
        {
            WorkItemQuery.Add(SourceAreaPaths, areaPath);
            return this;
        }

        public ParentWorkItemQuery IncludeSourceIterationPath(string iterationPath)
        {
            WorkItemQuery.Add(SourceIterationPaths, iterationPath);
            return this;
        }

        public ParentWorkItemQuery IncludeTargetAreaPath(string areaPath)
        {
            WorkItemQuery.Add(TargetAreaPaths, areaPath);
            return this;
        }

        public ParentWorkItemQuery IncludeTargetIterationPath(string iterationPath)
        {
            WorkItemQuery.Add(TargetIterationPaths, iterationPath);
            return this;
        }
    }
}
