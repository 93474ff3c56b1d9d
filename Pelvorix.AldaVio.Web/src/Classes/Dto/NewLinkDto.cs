using System.Runtime.Serialization;
using Pelvorix.AldaVio.Domain.Services.Configuration.Types;

namespace Pelvorix.AldaVio.Web.Classes.Dto
{
    /// <summary>
    /// Represents a data object that can be serialzied and sent back to the client side.  This data
    /// object represents an instance of a 'SplitButton' input (see SplitButton.js).
    /// </summary>
    [DataContract]
    public class NewLinkDto 
    {
        [DataMember]
        public string LinkType { get; set; }

        [DataMember]
        public string WorkItemType { get; set; }

        [DataMember]
        public string AssignmentFieldName { get; set; }

        [DataMember]
        public string IconPath { get; set; }

        /// <summary>
        /// Copies the link type and work item type from a configured link.
        /// </summary>
        public NewLinkDto(WorkItemLink link, string assignmentField, string iconPath) : this(link.LinkType, link.WorkItemType, assignmentField, iconPath)
        {            
        }

        public NewLinkDto(string linkType, string workItemType, string assignmentField, string iconPath)
        {
            IconPath = iconPath;
            LinkType = linkType;
            WorkItemType = workItemType;
            AssignmentFieldName = assignmentField;
        }
    }
}
