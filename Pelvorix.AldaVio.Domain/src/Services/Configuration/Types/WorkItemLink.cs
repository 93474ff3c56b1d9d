/*
 * XML-serializable pair of a work item type and a link type, both stored as attributes.
 */
using System.Xml.Serialization;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.Types
{
    public class WorkItemLink
    {
        [XmlAttribute]
        public string WorkItemType { get; set; }
        [XmlAttribute]
        public string LinkType { get; set; }
    }
}
