using System.Collections.Generic;
using System.Linq;

namespace Pelvorix.AldaVio.Core.ConfigurableBoards.Model
{
    /// <summary>
    /// For one column: per work item type, the states from which a card may be dropped into it.
    /// </summary>
    public class WorkItemTypeStateTransitionsList
    {
        private readonly Dictionary<string, List<string>> _originStates = new Dictionary<string, List<string>>();

        /// <summary>
        /// Adding to a type that is already listed extends its states.
        /// </summary>
        public void Add(string workItemType, IEnumerable<string> originStates)
        {
            if (!_originStates.ContainsKey(workItemType))
                _originStates[workItemType] = new List<string>();
            _originStates[workItemType].AddRange(originStates);
        }

        /// <summary>
        /// Work item type to its origin states, each listed once.
        /// </summary>
        public IDictionary<string, string[]> ToLookUp()
        {
            return _originStates.ToDictionary(x => x.Key, x => x.Value.Distinct().ToArray());
        }
    }
}
