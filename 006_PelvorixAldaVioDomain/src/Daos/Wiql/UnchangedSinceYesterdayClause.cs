namespace Pelvorix.AldaVio.Domain.Daos.Wiql
{
    /// <summary>
    /// Keeps link ends whose last change was before yesterday, so items touched yesterday or
    /// today are left out.
    /// </summary>
    public class UnchangedSinceYesterdayClause
    {
        public override string ToString()
        {
            return "AND [Source].[System.ChangedDate] < @today - 1 AND [Target].[System.ChangedDate] < @today - 1 ";
        }
    }
}
