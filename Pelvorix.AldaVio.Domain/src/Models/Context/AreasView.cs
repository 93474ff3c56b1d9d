/*
 * Remembers which area ids have their children expanded, held only in this instance's in-memory
 * set.
 */
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Domain.Models.Context
{
    public class AreasView
    {
        private readonly HashSet<int> childrenExpanded = new HashSet<int>();

        public bool AreChildrenExpanded(int areaId)
        {
            return childrenExpanded.Contains(areaId);
        }

        /// <summary>
        /// Flips the id's membership and returns the new state: the first call for id 5 gives true,
        /// the next gives false.
        /// </summary>
        public bool ToggleChildren(int areaId)
        {
            if(childrenExpanded.Contains(areaId))
                childrenExpanded.Remove(areaId);
            else
                childrenExpanded.Add(areaId);

            return AreChildrenExpanded(areaId);
        }
    }
}
