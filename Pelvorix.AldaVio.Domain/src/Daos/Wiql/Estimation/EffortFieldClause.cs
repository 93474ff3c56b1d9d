/*
 * Produces a WIQL filter fragment that keeps only work items whose configured effort field is
 * non-zero. The field's reference name is read from the configuration engine every time ToString
 * runs.
 */
using Pelvorix.AldaVio.Domain.Services.Configuration;

namespace Pelvorix.AldaVio.Domain.Daos.Wiql.Estimation
{
    public class EffortFieldClause
    {
        readonly IConfigurationEngine configurationEngine;
        public EffortFieldClause(IConfigurationEngine configurationEngine)
        {
            this.configurationEngine = configurationEngine;
        }

        public override string ToString()
        {
            var effortReferenceName = this.configurationEngine.GetEffortField();
            return string.Format(" AND [{0}] <> 0 ", effortReferenceName);
        }
    }
}
