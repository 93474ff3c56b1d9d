using System.Xml.Serialization;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Models;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.FeaturesItems
{
    /// <summary>
    /// A field a feature works with, named by its reference name. A field the project can't
    /// serve is marked not valid, and the feature then leaves it aside.
    /// </summary>
    public class FeatureField
    {
        public FeatureField()
        {
            // Starts empty, so a field with no ReferenceName attribute counts as not configured.
            ReferenceName = string.Empty;
        }

        [XmlAttribute]
        public string ReferenceName { get; set; }

        /// <summary>
        /// Set by the features validation; never read from the file.
        /// </summary>
        [XmlIgnore]
        public bool IsNotValid { get; set; }

        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(ReferenceName); }
        }

        public bool IsConfigured
        {
            get { return !IsEmpty && !IsNotValid; }
        }

        /// <summary>
        /// True when the field is configured and the item's type has it.
        /// </summary>
        public bool CanCalculateFor(WorkItem workItem)
        {
            return IsConfigured && workItem.Fields.Contains(ReferenceName);
        }

        public bool CanCalculateFor(IBacklogItem backlogItem)
        {
            return IsConfigured && backlogItem.Fields.ContainsKey(ReferenceName);
        }
    }
}
