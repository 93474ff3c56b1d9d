namespace Pelvorix.AldaVio.Core.Tfs
{
    /// <summary>
    /// A node of the project's area tree; the project root itself is an area too.
    /// </summary>
    public class Area : NamedPath
    {
    }
}
