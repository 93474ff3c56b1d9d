/*
 * Data model for an AldaVio license that the AldaVio serializer maps to and from a "license" XML
 * root, one child element per property. It extends the Talia shape with an edition.
 */
using System;
using System.Xml.Serialization;

namespace Pelvorix.Licensing.AldaVio
{
    [XmlRoot("license")]
    public class License : ILicense
    {
        /// <summary>
        /// XmlIgnore keeps magicToken out of the XML in both directions, so it never survives a
        /// round trip.
        /// </summary>
        [XmlIgnore]
        public string magicToken { get; set; }

        [XmlElement("licenseType")]
        public LicenseType LicenseType { get; set; }

        [XmlElement("edition")]
        public Edition Edition { get; set; }

        [XmlElement("holderName")]
        public string HolderName { get; set; }

        [XmlElement("expiryDate")]
        public DateTime? ExpiryDate { get; set; }

        [XmlElement("supportExpiryDate")]
        public DateTime? SupportExpiryDate { get; set; }

        [XmlElement("creationDate")]
        public DateTime CreationDate { get; set; }

        [XmlElement("users")]
        public int Users { get; set; }
    }
}
