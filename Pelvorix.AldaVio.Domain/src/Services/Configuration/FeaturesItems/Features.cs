using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Pelvorix.AldaVio.Domain.Projects;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.FeaturesItems
{
    /// <summary>
    /// The fields, states and transitions that the board features work with.
    /// </summary>
    public class Features
    {
        public Features()
        {
            Querying = new Querying();
            CloakedState = new FeatureState();
            RankField = new FeatureField();
            Statistics = new StatisticFields();
            ProductManagement = new ProductManagementFields();
            FastTrackField = new FeatureField();
            Approval = new ApprovalTransitions();
            Commitment = new CommitmentTransitions();
        }

        [XmlElement]
        public Querying Querying { get; set; }

        /// <summary>
        /// Items in this state are hidden; deleting an item moves it there.
        /// </summary>
        [XmlElement]
        public FeatureState CloakedState { get; set; }

        [XmlElement]
        public FeatureField RankField { get; set; }

        [XmlElement]
        public StatisticFields Statistics { get; set; }

        [XmlElement]
        public ProductManagementFields ProductManagement { get; set; }

        [XmlElement]
        public FeatureField FastTrackField { get; set; }

        [XmlArray, XmlArrayItem("Transition")]
        public ApprovalTransitions Approval { get; set; }

        [XmlArray, XmlArrayItem("Transition")]
        public CommitmentTransitions Commitment { get; set; }

        /// <summary>
        /// The statistic, rank, fast track and roadmap date fields, each only where the project
        /// defines it for this type.
        /// </summary>
        public IEnumerable<string> GetUsedFields(BacklogItemType backlogItemType, IProject project)
        {
            var fields = new HashSet<string>(Statistics.GetUsedFields(backlogItemType, project));

            var otherFields = new[] { RankField, FastTrackField, ProductManagement.StartDateField, ProductManagement.EndDateField };
            fields.UnionWith(otherFields
                .Where(f => f.IsConfigured && project.ContainsField(f.ReferenceName, backlogItemType.Name))
                .Select(f => f.ReferenceName));

            return fields.ToList();
        }
    }
}
