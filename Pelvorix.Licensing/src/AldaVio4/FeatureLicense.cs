/*
 * One licensed feature inside an AldaVio4 product license, written as a "feature" element.
 */
using System;
using System.Xml.Serialization;

namespace Pelvorix.Licensing.AldaVio4
{
    public class FeatureLicense
    {
        [XmlElement("id")]
        public string Id { get; set; }

        [XmlElement("subscriptionId")]
        public string SubscriptionId { get; set; }

        [XmlElement("transactionId")]
        public string TransactionId { get; set; }

        [XmlElement("licenseType")]
        public LicenseType LicenseType { get; set; }

        [XmlElement("creationDate")]
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// Nullable, so a missing expiryDate element reads back as null rather than a default date.
        /// </summary>
        [XmlElement("expiryDate")]
        public DateTime? ExpiryDate { get; set; }

        [XmlElement("users")]
        public int Users { get; set; }
    }
}
