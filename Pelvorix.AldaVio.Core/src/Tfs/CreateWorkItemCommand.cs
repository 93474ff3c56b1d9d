using System.Collections.Generic;

namespace Pelvorix.AldaVio.Core.Tfs
{
    /// <summary>
    /// What a new work item is created with: its project, type and title, the parent it is linked
    /// under (none when 0) and further field values.
    /// </summary>
    public class CreateWorkItemCommand
    {
        public CreateWorkItemCommand()
        {
            Fields = new Dictionary<string, string>();
        }

        public string Project { get; set; }

        public string Type { get; set; }

        public string Title { get; set; }

        public int ParentId { get; set; }

        public IDictionary<string, string> Fields { get; private set; }

        public CreateWorkItemCommand Set(string fieldName, string value)
        {
            Fields[fieldName] = value;
            return this;
        }
    }
}
