namespace Pelvorix.AldaVio.Core.Tfs
{
    /// <summary>
    /// A team project by name and guid; the guid is kept as text.
    /// </summary>
    public class Project
    {
        public string Name { get; set; }

        public string Guid { get; set; }
    }
}
