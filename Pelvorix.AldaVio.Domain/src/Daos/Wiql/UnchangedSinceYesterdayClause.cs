namespace Pelvorix.AldaVio.Domain.Daos.Wiql
{
    /// <summary>
    /// Keeps the links to children changed since yesterday; the backlog item repository then keeps
    /// the parents and the items changed within the last day.
    /// </summary>
    public class UnchangedSinceYesterdayClause
    {
        public override string ToString()
        {
            return "AND [Target].[System.ChangedDate] >= @today - 1 ";
        }
    }
}
