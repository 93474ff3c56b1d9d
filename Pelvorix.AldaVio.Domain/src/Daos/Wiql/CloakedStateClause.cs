namespace Pelvorix.AldaVio.Domain.Daos.Wiql
{
    /// <summary>
    /// Hides items in the cloaked state on both ends of a link. With no state set the clause adds
    /// nothing.
    /// </summary>
    public class CloakedStateClause : ICloakedStateClause
    {
        public string Value { get; set; }

        public override string ToString()
        {
            if (string.IsNullOrEmpty(Value))
                return string.Empty;

            return string.Format("AND [Source].[System.State] <> '{0}' AND [Target].[System.State] <> '{0}' ", Value.Replace("'", "''"));
        }
    }
}
