using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.Daily.Configuration;
using Pelvorix.AldaVio.Core.Tfs;

namespace Pelvorix.AldaVio.Core.Daily.History
{
    /// <summary>
    /// Builds each item's field changes from its revisions and hands them to every historic
    /// element; the children's changes are read only when an element asks for them.
    /// </summary>
    public class WorkItemHistoryService : IWorkItemHistoryService
    {
        private readonly IWorkItemRevisionService revisionService;
        private readonly IEnumerable<IHistoricElement> historicElements;
        private readonly IDailyConfigurationService dailyConfigurationService;
        private readonly IDailyQueryService dailyQueryService;
        private readonly IProjectConfigurationService projectConfigurationService;

        public WorkItemHistoryService(IWorkItemRevisionService revisionService, IEnumerable<IHistoricElement> historicElements,
            IDailyConfigurationService dailyConfigurationService, IDailyQueryService dailyQueryService,
            IProjectConfigurationService projectConfigurationService)
        {
            this.revisionService = revisionService;
            this.historicElements = historicElements;
            this.dailyConfigurationService = dailyConfigurationService;
            this.dailyQueryService = dailyQueryService;
            this.projectConfigurationService = projectConfigurationService;
        }

        public IList<HistoricInformation> GetHistoricInformation(string projectName, int[] workItemIds)
        {
            var dailyConfiguration = dailyConfigurationService.GetConfiguration(projectName);
            var elements = historicElements.ToList();
            // Empty names are dropped and duplicates removed, so each field is read once per
            // revision even when several elements ask for it.
            var fields = elements.SelectMany(e => e.GetRequiredFields()).Where(f => !string.IsNullOrEmpty(f)).Distinct().ToList();
            // Loaded only when an element includes children, and then reused for every later id.
            ProjectConfiguration projectConfiguration = null;

            var result = new List<HistoricInformation>();
            foreach (var id in workItemIds)
            {
                var info = new HistoricInformation { Id = id };
                // The item's own changes are built once and shared by every element that does not
                // include children.
                var ownHistories = GetFieldHistories(id, fields);
                List<FieldHistory> withChildren = null;

                foreach (var element in elements)
                {
                    var histories = ownHistories;
                    if (element.IncludeChildren())
                    {
                        // The children's changes are read at most once per item, however many
                        // elements include children.
                        if (withChildren == null)
                        {
                            projectConfiguration ??= projectConfigurationService.GetProjectConfiguration(projectName);
                            // The item's own changes come first, followed by each child's changes
                            // in the order the children ids are returned.
                            withChildren = ownHistories
                                .Concat(dailyQueryService.GetChildrenIds(id, projectName, projectConfiguration).SelectMany(childId => GetFieldHistories(childId, fields)))
                                .ToList();
                        }

                        histories = withChildren;
                    }

                    element.AddElementTo(info, histories, dailyConfiguration);
                }

                result.Add(info);
            }

            return result;
        }

        private List<FieldHistory> GetFieldHistories(int workItemId, IList<string> fields)
        {
            var histories = new List<FieldHistory>();
            IDictionary<string, object> previous = null;

            // Revisions are sorted by Rev so each one is compared with the one before it. The
            // first is compared with nothing, so each field it has with a non-null value is
            // recorded as a change from null.
            foreach (var revision in revisionService.GetRevisions(workItemId).OrderBy(r => r.Rev))
            {
                foreach (var field in fields)
                {
                    var oldValue = ValueOf(previous, field);
                    var newValue = ValueOf(revision.Fields, field);
                    // A field missing from both revisions compares as null to null and is not
                    // recorded.
                    if (!Equals(oldValue, newValue))
                    {
                        histories.Add(new FieldHistory
                        {
                            WorkItemId = workItemId,
                            Field = field,
                            ChangedDate = revision.ChangedDate,
                            OldValue = oldValue,
                            NewValue = newValue
                        });
                    }
                }

                previous = revision.Fields;
            }

            return histories;
        }

        private static object ValueOf(IDictionary<string, object> values, string field)
        {
            object value;
            // A missing field and a missing previous revision both read as null.
            return values != null && values.TryGetValue(field, out value) ? value : null;
        }
    }
}
