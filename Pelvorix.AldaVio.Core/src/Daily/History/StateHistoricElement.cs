using System;
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Core.Daily.Configuration;

namespace Pelvorix.AldaVio.Core.Daily.History
{
    /// <summary>
    /// The state changes of the item and its children, and the item's moves back to an earlier
    /// section.
    /// </summary>
    public class StateHistoricElement : IHistoricElement
    {
        private const string StateField = "System.State";

        public bool IncludeChildren()
        {
            return true;
        }

        public IEnumerable<string> GetRequiredFields()
        {
            return new[] { StateField };
        }

        public void AddElementTo(HistoricInformation info, IList<FieldHistory> histories, DailyConfiguration dailyConfiguration)
        {
            var stateChanges = histories.Where(h => h.Field == StateField).OrderBy(h => h.ChangedDate).ToList();
            info.StateChanges.AddRange(stateChanges);
            // All state changes are listed, but only the item's own changes count as moves back.
            info.MovedBack.AddRange(stateChanges.Where(h => h.WorkItemId == info.Id && IsMoveBack(h, dailyConfiguration)));
        }

        /// <summary>
        /// A state with no section is not compared.
        /// </summary>
        private static bool IsMoveBack(FieldHistory change, DailyConfiguration dailyConfiguration)
        {
            // A value that is not a string, or a missing old value on the first revision, gives
            // -1.
            var from = SectionIndex(change.OldValue as string, dailyConfiguration);
            var to = SectionIndex(change.NewValue as string, dailyConfiguration);
            // Both states must map to a section. For example, a move from section index 2 to index
            // 0 is a move back, while 0 to 2 is not.
            return from >= 0 && to >= 0 && to < from;
        }

        private static int SectionIndex(string state, DailyConfiguration dailyConfiguration)
        {
            string section;
            // With no section map, every state gives -1 and nothing counts as a move back.
            if (state == null || dailyConfiguration.StateSections == null || !dailyConfiguration.StateSections.TryGetValue(state, out section))
            {
                return -1;
            }

            // A section name not in Sections also gives -1.
            return Array.IndexOf(DailyConfiguration.Sections, section);
        }
    }
}
