using System.Collections.Generic;

namespace Pelvorix.AldaVio.Core.Tfs
{
    public static class WorkItemLinkExtensions
    {
        /// <summary>
        /// The target ids of each source id, in link order. Root rows of a link query (source 0)
        /// are left out.
        /// </summary>
        public static IDictionary<int, List<int>> ToSourceTargetDictionary(this IEnumerable<IWorkItemLink> links)
        {
            var result = new Dictionary<int, List<int>>();
            foreach (var link in links)
            {
                if (link.SourceId == 0) continue;
                List<int> targets;
                if (!result.TryGetValue(link.SourceId, out targets))
                {
                    targets = new List<int>();
                    result.Add(link.SourceId, targets);
                }
                if (!targets.Contains(link.TargetId)) targets.Add(link.TargetId);
            }
            return result;
        }
    }
}
