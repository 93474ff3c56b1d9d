namespace Pelvorix.AldaVio.Core.Tfs
{
    /// <summary>
    /// An extension installed in a project collection, as the collection's REST service
    /// describes it.
    /// </summary>
    public class VssExtension
    {
        public string PublisherId { get; set; }

        public string ExtensionId { get; set; }

        public string Version { get; set; }
    }
}
