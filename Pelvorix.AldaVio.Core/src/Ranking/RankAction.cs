namespace Pelvorix.AldaVio.Core.Ranking
{
    /// <summary>
    /// A drop between two neighbours: the moved item goes after afterId and before beforeId, where
    /// 0 means there is no neighbour on that side. The item is placed after afterId when there is
    /// one, else before beforeId.
    /// </summary>
    public class RankAction
    {
        public RankAction(int movedItemId, int afterId, int beforeId)
        {
            MovedItemId = movedItemId;
            MoveBefore = afterId == 0;
            TargetItemId = MoveBefore ? beforeId : afterId;
        }

        public int MovedItemId { get; private set; }

        public int TargetItemId { get; private set; }

        /// <summary>
        /// True when the item is placed before the target, false when after it.
        /// </summary>
        public bool MoveBefore { get; private set; }
    }
}
