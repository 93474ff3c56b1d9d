namespace Pelvorix.AldaVio.Core.ProductBacklog
{
    /// <summary>
    /// A work item as listed in the product backlog menus: id, title and rank.
    /// </summary>
    public class WorkItem
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public long BacklogPriority { get; set; }
    }
}
