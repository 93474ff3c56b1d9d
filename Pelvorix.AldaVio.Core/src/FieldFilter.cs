using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Core.Tfs;

namespace Pelvorix.AldaVio.Core
{
    /// <summary>
    /// Keeps the requested fields that the work item type defines, in the order requested.
    /// </summary>
    public class FieldFilter : IFieldFilter
    {
        private readonly IWorkItemDefinitionService workItemDefinitionService;

        public FieldFilter(IWorkItemDefinitionService workItemDefinitionService)
        {
            this.workItemDefinitionService = workItemDefinitionService;
        }

        public List<string> FilterFieldsForWorkItemType(string projectName, string typeName, IEnumerable<string> optionalFieldRefs)
        {
            var fields = workItemDefinitionService.GetTypeDefinition(projectName, typeName).Fields;
            return optionalFieldRefs.Where(fields.Contains).ToList();
        }
    }
}
