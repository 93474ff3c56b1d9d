namespace Pelvorix.AldaVio.Core.ProductBacklog
{
    /// <summary>
    /// Registered by the web installer for backlog item queries; no caller uses it yet, so it has
    /// no members.
    /// </summary>
    public class BacklogItemQueryService
    {
    }
}
