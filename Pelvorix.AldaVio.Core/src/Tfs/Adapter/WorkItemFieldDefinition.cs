using Pelvorix.AldaVio.Core.Tfs.Common;

namespace Pelvorix.AldaVio.Core.Tfs.Adapter
{
    /// <summary>
    /// A field of a work item type: its name, reference name and data type.
    /// </summary>
    public class WorkItemFieldDefinition
    {
        public string Name { get; set; }

        public string ReferenceName { get; set; }

        public WorkItemFieldType Type { get; set; }
    }
}
