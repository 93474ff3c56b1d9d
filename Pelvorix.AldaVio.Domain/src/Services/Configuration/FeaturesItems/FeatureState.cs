/*
 * Wraps one XML attribute value for a feature setting and reports the setting as configured only
 * when that value is neither null nor empty.
 */
using System.Xml.Serialization;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.FeaturesItems
{
    public class FeatureState
    {
        public FeatureState()
        {
            Value = string.Empty;
        }

        [XmlAttribute("Value")]
        public string Value { get; set; }

        public bool IsConfigured
        {
            get { return !string.IsNullOrEmpty(Value); }
        }
    }
}
