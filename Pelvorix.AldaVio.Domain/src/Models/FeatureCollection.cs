using System.Collections.Generic;
using System.Linq;

namespace Pelvorix.AldaVio.Domain.Models
{
    /// <summary>
    /// Features with the ids of the backlog items linked under each of them.
    /// </summary>
    public class FeatureCollection : List<Feature>
    {
        private readonly Dictionary<int, Feature> parents = new Dictionary<int, Feature>();

        public void AddChild(Feature feature, int backlogItemId)
        {
            parents[backlogItemId] = feature;
        }

        /// <summary>
        /// The feature that the backlog item is linked under, or null.
        /// </summary>
        public Feature GetParent(int backlogItemId)
        {
            Feature feature;
            return parents.TryGetValue(backlogItemId, out feature) ? feature : null;
        }
    }
}
