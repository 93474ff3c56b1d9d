namespace Pelvorix.AldaVio.Core.ProductManagement.Configuration
{
    /// <summary>
    /// Outcome of a save sent back to the client: whether it was stored, and the message to show.
    /// </summary>
    public class SaveResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}
