using System.Xml.Serialization;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.Types
{
    /// <summary>
    /// A work item type shown on the boards, with the fields that hold its assignee, description
    /// and blocked flag, and the child links it allows.
    /// </summary>
    public class VisibleWorkItemType
    {
        public VisibleWorkItemType()
        {
            Links = new WorkItemLinks();
        }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string AssignmentField { get; set; }

        [XmlAttribute]
        public string DescriptionField { get; set; }

        /// <summary>
        /// Optional; a type without it can't be shown as blocked.
        /// </summary>
        [XmlAttribute]
        public string BlockedField { get; set; }

        /// <summary>
        /// When set, no child can be linked under this type, whatever Links holds.
        /// </summary>
        [XmlAttribute]
        public bool NoLinksAllowed { get; set; }

        /// <summary>
        /// Child types and the link type that joins each of them; an empty list leaves the
        /// standard hierarchy link open to any child type.
        /// </summary>
        [XmlArray, XmlArrayItem("Link")]
        public WorkItemLinks Links { get; set; }
    }
}
