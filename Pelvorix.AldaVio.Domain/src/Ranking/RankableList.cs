/*
 * Holds the items being moved together with the neighbours that have to be re-ranked around them,
 * and ranks them as one block. Rankable joins previous, selected and next in that order into a new
 * list on each access. Rank assigns increasing values from a Range in that same order. First and
 * Last look only at the surrounding neighbours, so they return null when no neighbour has been
 * added.
 */
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Domain.Models;

namespace Pelvorix.AldaVio.Domain.Ranking
{
    public class RankableList
    {
        /// <summary>
        /// Selected items stay in the order given to the constructor; previous and next hold the
        /// neighbours placed before and after them.
        /// </summary>
        private readonly List<IBacklogItem> selected = new List<IBacklogItem>();
        private readonly List<IBacklogItem> previous = new List<IBacklogItem>();
        private readonly List<IBacklogItem> next = new List<IBacklogItem>();

        public RankableList(IBacklogItem[] selectedItems)
        {
            selected.AddRange(selectedItems);
        }

        public List<IBacklogItem> Rankable
        {
            get { return Group(previous, selected, next); }
        }

        private List<IBacklogItem> SurroundingDestination
        {
            get { return Group(previous, next); }
        }

        public IBacklogItem First
        {
            get { return SurroundingDestination.FirstOrDefault(); }
        }

        public IBacklogItem Last
        {
            get { return SurroundingDestination.LastOrDefault(); }
        }

        public int Count
        {
            get { return Rankable.Count; }
        }

        public void Rank(Range range)
        {
            // Split is asked for exactly Rankable.Count values, so each MoveNext below finds a
            // value and the items receive strictly ordered ranks unless the range is too narrow.
            IEnumerator<long> enumerator = range.Split(Rankable.Count).GetEnumerator();
            foreach (IBacklogItem item in Rankable)
            {
                enumerator.MoveNext();
                item.Rank = enumerator.Current;
            }
        }

        public void AddPrevious(IBacklogItem item)
        {
            // Neighbours are added while walking backward, so inserting at the front keeps them in
            // list order.
            previous.Insert(0, item);
        }

        public void AddNext(IBacklogItem item)
        {
            next.Add(item);
        }

        private static List<IBacklogItem> Group(params IEnumerable<IBacklogItem>[] collections)
        {
            var resultSet = new List<IBacklogItem>();
            foreach (IEnumerable<IBacklogItem> results in collections)
                resultSet.AddRange(results);
            return resultSet;
        }
    }
}
