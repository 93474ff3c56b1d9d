using System.Xml.Serialization;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.FeaturesItems
{
    /// <summary>
    /// The date fields that place a feature on the product management roadmap.
    /// </summary>
    public class ProductManagementFields
    {
        public ProductManagementFields()
        {
            StartDateField = new FeatureField();
            EndDateField = new FeatureField();
        }

        [XmlElement("StartDate")]
        public FeatureField StartDateField { get; set; }

        [XmlElement("EndDate")]
        public FeatureField EndDateField { get; set; }
    }
}
