using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Pelvorix.AldaVio.Core.Tfs;

namespace Pelvorix.AldaVio.Core.ProductManagement
{
    public static class ProductManagementExtensions
    {
        /// <summary>
        /// Parses a comma-separated id list such as "12,7,30"; empty entries are skipped and null
        /// gives an empty array.
        /// </summary>
        public static int[] AsIntArray(this string ids)
        {
            if (ids == null) return new int[0];

            return ids.Split(',')
                .Where(x => !string.IsNullOrWhiteSpace(x))
                .Select(x => int.Parse(x.Trim(), CultureInfo.InvariantCulture))
                .ToArray();
        }

        /// <summary>
        /// Nests areas or iterations by path for the client's tree pickers: a node's parent is the
        /// node whose path is its own without the last segment, and nodes whose parent is not in
        /// the list become roots. The input order is kept among siblings.
        /// </summary>
        public static IEnumerable<object> ToSelectionTree(this IEnumerable<NamedPath> nodes)
        {
            var list = nodes.ToList();
            var paths = new HashSet<string>(list.Select(x => x.Path));
            return list.Where(x => !paths.Contains(ParentPath(x.Path)))
                .Select(x => ToSelectionTreeNode(x, list))
                .ToList();
        }

        private static object ToSelectionTreeNode(NamedPath node, List<NamedPath> all)
        {
            return new
            {
                id = node.Id,
                name = node.Path.TakeLastPath(),
                path = node.Path,
                children = all.Where(x => ParentPath(x.Path) == node.Path)
                    .Select(x => ToSelectionTreeNode(x, all))
                    .ToList()
            };
        }

        private static string ParentPath(string path)
        {
            var index = path == null ? -1 : path.LastIndexOf('\\');
            return index < 0 ? null : path.Substring(0, index);
        }
    }
}
