namespace Pelvorix.AldaVio.Core.Ranking
{
    /// <summary>
    /// A backlog item as a node of the backlog hierarchy; ParentId is 0 for a top-level item.
    /// </summary>
    public class HierarchyItem
    {
        public int Id { get; set; }
        public int ParentId { get; set; }
    }
}
