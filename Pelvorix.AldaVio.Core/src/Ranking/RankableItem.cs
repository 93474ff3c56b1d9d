namespace Pelvorix.AldaVio.Core.Ranking
{
    /// <summary>
    /// A work item reduced to what ranking needs: its id and its rank value.
    /// </summary>
    public class RankableItem
    {
        public int Id { get; set; }
        public long Rank { get; set; }
    }
}
