using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;

namespace Pelvorix.AldaVio.Web.Classes.Session
{
    /// <summary>
    /// Tracks which iteration ids are expanded in the view, and Toggle flips an id's membership.
    /// Ids never toggled count as collapsed. Because a HashSet holds each id at most once, one
    /// Toggle always collapses an expanded iteration. For example, toggling 7 twice leaves it
    /// collapsed.
    /// </summary>
    public class IterationsView
    {
        private readonly HashSet<int> iterationsExpanded;

        public IterationsView()
        {
            iterationsExpanded = new HashSet<int>();
        }

        public bool IsIterationExpanded(int iterationId)
        {
            return iterationsExpanded.Contains(iterationId);
        }

        public void Toggle(int iterationId)
        {
            if (iterationsExpanded.Contains(iterationId))
            {
                Collapse(iterationId);
            }
            else
            {
                Expand(iterationId);
            }
        }

        private void Expand(int parentId)
        {
            iterationsExpanded.Add(parentId);
        }

        private void Collapse(int parentId)
        {
            iterationsExpanded.Remove(parentId);
        }
    }
}
