using System;

namespace Pelvorix.AldaVio.Core.Tfs
{
    /// <summary>
    /// Area and iteration paths run from the project root down, separated by backslashes, e.g.
    /// "Project\Release 1\Sprint 2".
    /// </summary>
    public static class PathExtensions
    {
        private const char Separator = '\\';

        /// <summary>
        /// True for the project root itself, a path of one segment such as "Project".
        /// </summary>
        public static bool IsRootPath(this string path)
        {
            return path.Trim(Separator).IndexOf(Separator) < 0;
        }

        /// <summary>
        /// The path below the project root: "Project\Release 1\Sprint 2" gives "Release 1\Sprint 2".
        /// </summary>
        public static string TrimRootPath(this string path)
        {
            var trimmed = path.Trim(Separator);
            var index = trimmed.IndexOf(Separator);
            return index < 0 ? string.Empty : trimmed.Substring(index + 1);
        }

        /// <summary>
        /// The last segment of the path: "Project\Release 1\Sprint 2" gives "Sprint 2". Without
        /// the root, a path of one segment gives an empty string.
        /// </summary>
        public static string TakeLastPath(this string path, bool includeRoot = true)
        {
            if (string.IsNullOrEmpty(path)) return path;
            var trimmed = path.Trim(Separator);
            if (!includeRoot && trimmed.IsRootPath()) return string.Empty;
            return trimmed.Substring(trimmed.LastIndexOf(Separator) + 1);
        }

        /// <summary>
        /// The name indented by one bullet per level, e.g. depth 2 gives "••  Name"; depth 0 gives
        /// the name alone.
        /// </summary>
        public static string Bullet(this string name, int depth)
        {
            return depth <= 0 ? name : string.Format("{0}  {1}", new string('•', depth), name);
        }
    }
}
