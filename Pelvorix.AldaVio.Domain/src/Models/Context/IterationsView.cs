/*
 * Records, per iteration id, whether that iteration's details and its children are shown expanded,
 * as two independent in-memory sets. An id absent from a set counts as collapsed, so every
 * iteration starts collapsed. Each toggle flips one flag and reports the new state.
 */
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Domain.Models.Context
{
    public class IterationsView
    {
        private readonly HashSet<int> detailsExpanded = new HashSet<int>();
        private readonly HashSet<int> childrenExpanded = new HashSet<int>();

        public bool AreDetailsExpanded(int iterationId)
        {
            return detailsExpanded.Contains(iterationId);
        }

        public bool AreChildrenExpanded(int iterationId)
        {
            return childrenExpanded.Contains(iterationId);
        }

        public bool ToggleDetails(int iterationId)
        {
            return Toggle(detailsExpanded, iterationId);
        }

        public bool ToggleChildren(int iterationId)
        {
            return Toggle(childrenExpanded, iterationId);
        }

        /// <summary>
        /// Flips membership and returns the resulting state, so a first toggle of id 5 adds it and
        /// returns true, and a second removes it and returns false.
        /// </summary>
        private bool Toggle(HashSet<int> collection, int iterationId)
        {
            if (collection.Contains(iterationId))
            {
                collection.Remove(iterationId);
                return false;
            }

            collection.Add(iterationId);
            return true;
        }
    }
}
