using System.Xml.Serialization;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Models;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.Types
{
    /// <summary>
    /// A state change of one work item type, from one state to another.
    /// </summary>
    public class Transition
    {
        [XmlAttribute]
        public string WorkItemType { get; set; }

        [XmlAttribute]
        public string From { get; set; }

        [XmlAttribute]
        public string To { get; set; }

        /// <summary>
        /// Only an item of this type that stands in the From state can take the transition.
        /// </summary>
        public bool IsAllowedFor(IBacklogItem backlogItem)
        {
            return backlogItem.BacklogItemType.Name == WorkItemType && backlogItem.State == From;
        }

        public bool IsAllowedFor(WorkItem workItem)
        {
            return workItem.Type.Name == WorkItemType && workItem.State == From;
        }
    }
}
