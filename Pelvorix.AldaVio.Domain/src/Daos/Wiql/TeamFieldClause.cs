namespace Pelvorix.AldaVio.Domain.Daos.Wiql
{
    /// <summary>
    /// Keeps both ends of a link on the team's value of the team field. Without a field or a value
    /// the clause adds nothing.
    /// </summary>
    public class TeamFieldClause
    {
        public TeamFieldClause(string teamField, string teamFieldReferenceName)
        {
            this.teamField = teamField;
            this.teamFieldReferenceName = teamFieldReferenceName;
        }

        public override string ToString()
        {
            if (string.IsNullOrEmpty(teamField) || string.IsNullOrEmpty(teamFieldReferenceName))
                return string.Empty;

            return string.Format("AND [Source].[{0}] = '{1}' AND [Target].[{0}] = '{1}' ", teamFieldReferenceName, teamField.Replace("'", "''"));
        }

        private readonly string teamField;
        private readonly string teamFieldReferenceName;
    }
}
