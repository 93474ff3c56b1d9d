/*
 * Builds a WIQL condition that limits a query to the project's work item types that carry the
 * configured effort field, recomputed on each ToString call.
 */
using System.Linq;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services.Configuration;

namespace Pelvorix.AldaVio.Domain.Daos.Wiql.Estimation
{
    public class WorkItemTypeClause
    {
        private readonly IProject project;
        private readonly IConfigurationEngine configurationEngine;

        public WorkItemTypeClause(IProject project, IConfigurationEngine configurationEngine)
        {
            this.project = project;
            this.configurationEngine = configurationEngine;
        }

        public override string ToString()
        {
            var effortField = configurationEngine.GetEffortField();
            var workItemTypes = project.GetWorkItemTypesWithField(effortField);
            // Each name is quoted with embedded quotes doubled, so A'B becomes 'A''B', and a null
            // name becomes ''.
            return string.Format(" AND [System.WorkItemType] IN ({0}) ", string.Join(",", workItemTypes.Select(t => "'" + (t ?? string.Empty).Replace("'", "''") + "'").ToArray()));
        }
    }
}
