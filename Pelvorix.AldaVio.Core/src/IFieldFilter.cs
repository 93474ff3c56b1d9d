/*
 * Takes project and work item type names plus optional field references and returns a string list.
 */
namespace Pelvorix.AldaVio.Core
{
    using System.Collections.Generic;

    public interface IFieldFilter
    {
        List<string> FilterFieldsForWorkItemType(
            string projectName,
            string typeName,
            IEnumerable<string> optionalFieldRefs);
    }
}
