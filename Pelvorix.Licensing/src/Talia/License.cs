/*
 * Data model for a Talia license, read from and written to a "license" root by the Talia
 * serializer. Each property maps to one child element, as the sample shows.
 */
using System;
using System.Xml.Serialization;

namespace Pelvorix.Licensing.Talia
{
    /// <summary>
    /// <sample>
    /// <![CDATA[
    /// <license>
    ///     <creationDate>DATE</creationDate>
    ///     <expiryDate>DATE</expiryDate>
    ///     <holderName>NAME</holderName>
    ///     <licenseType>TYPE</licenseType>
    ///     <supportExpiryDate>DATE</supportExpiryDate>
    ///     <users>Int32</users>
    ///</license>
    /// ]]>
    /// </sample>
    /// </summary>
    [XmlRoot("license")]
    public class License : ILicense
    {
        /// <summary>
        /// Not nullable, so a missing creationDate reads back as DateTime.MinValue.
        /// </summary>
        [XmlElement("creationDate")]
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// Nullable, so a license with no expiryDate element deserializes to null.
        /// </summary>
        [XmlElement("expiryDate")]
        public DateTime? ExpiryDate { get; set; }

        [XmlElement("holderName")]
        public string HolderName { get; set; }

        [XmlElement("licenseType")]
        public LicenseType LicenseType { get; set; }

        [XmlElement("supportExpiryDate")]
        public DateTime? SupportExpiryDate { get; set; }

        [XmlElement("users")]
        public int Users { get; set; }
    }
}
