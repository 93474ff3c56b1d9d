namespace Pelvorix.AldaVio.Core.Tfs
{
    /// <summary>
    /// A node of the area or iteration tree: its id, display name and full path.
    /// </summary>
    public class NamedPath
    {
        public int Id { get; set; }

        /// <summary>
        /// Display name; tree nodes carry their depth as a bullet prefix.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Full path from the project root, e.g. "Project\Area".
        /// </summary>
        public string Path { get; set; }
    }
}
