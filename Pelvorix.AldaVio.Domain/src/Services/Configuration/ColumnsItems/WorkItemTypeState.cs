/*
 * XML-serializable mapping from one backlog work item type, stored in the WorkItemType attribute,
 * to its state names, each written as a State element. The list starts empty rather than null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.ColumnsItems
{
    public class WorkItemTypeState
    {
        public WorkItemTypeState()
        {
            States = new List<string>();
        }

        [XmlArray]
        [XmlArrayItem("State")]
        public List<string> States { get; set; }

        [XmlAttribute("WorkItemType")]
        public string BacklogItemType { get; set; }
    }
}
