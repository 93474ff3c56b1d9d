/*
 * Groups four XML-mapped statistic field settings and reports which field reference names are
 * configured. GetUsedFields can also narrow that set to the fields a project defines for a given
 * backlog item type. UsedFields builds the set, and GetUsedFields filters it through the project.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Pelvorix.AldaVio.Domain.Projects;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.FeaturesItems
{
    public class StatisticFields
    {
        /// <summary>
        /// Each field starts as a new FeatureField, so a newly constructed instance can read
        /// IsConfigured on all four without null checks.
        /// </summary>
        public StatisticFields()
        {
            WorkRemainingField = new FeatureField();
            OriginalEstimateField = new FeatureField();
            StoryPointsField = new FeatureField();
            BusinessValueField = new FeatureField();
        }
        
        [XmlElement("WorkRemaining")]
        public FeatureField WorkRemainingField { get; set; }

        [XmlElement("OriginalEstimate")]
        public FeatureField OriginalEstimateField { get; set; }

        [XmlElement("StoryPoints")]
        public FeatureField StoryPointsField { get; set; }

        [XmlElement("BusinessValue")]
        public FeatureField BusinessValueField { get; set; }

        public List<string> UsedFields
        {
            get
            {
                // The HashSet drops duplicates, so if two statistics name the same reference field
                // it appears once. A new list is built on every read.
                var fields = new HashSet<string>();

                if (WorkRemainingField.IsConfigured) fields.Add(WorkRemainingField.ReferenceName);
                if (OriginalEstimateField.IsConfigured) fields.Add(OriginalEstimateField.ReferenceName);
                if (StoryPointsField.IsConfigured) fields.Add(StoryPointsField.ReferenceName);
                if (BusinessValueField.IsConfigured) fields.Add(BusinessValueField.ReferenceName);

                return fields.ToList();
            }

        }

        public IEnumerable<string> GetUsedFields(BacklogItemType backlogItemType, IProject project)
        {
            // The filter is deferred: the project is queried only as the caller enumerates, and
            // UsedFields is computed once when enumeration starts.
            foreach (var field in UsedFields.Where(f => project.ContainsField(f, backlogItemType.Name)))
            {
                yield return field;
            }
        }
    }
}
