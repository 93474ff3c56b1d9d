/*
 * Root "productLicense" document for AldaVio4, holding a holder name and a list of feature
 * licenses.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Pelvorix.Licensing.AldaVio4
{
    [XmlRoot("productLicense")]
    public class ProductLicense : ILicense
    {
        [XmlElement("holderName")]
        public string HolderName { get; set; }

        [XmlArray("features")]
        [XmlArrayItem("feature")]
        public List<FeatureLicense> Features { get; set; }

        /// <summary>
        /// XmlIgnore keeps magicToken out of the serialized XML.
        /// </summary>
        [XmlIgnore]
        public string magicToken { get; set; }
    }
}
