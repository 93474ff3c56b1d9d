using System.Xml.Serialization;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.CardItems
{
    /// <summary>
    /// One field shown on a card, with an optional label, unit and number of decimals.
    /// </summary>
    public class Section
    {
        public Section()
        {
            ReferenceName = string.Empty;
            Label = string.Empty;
            Unit = string.Empty;
        }

        [XmlAttribute]
        public string ReferenceName { get; set; }

        /// <summary>
        /// Shown instead of the field's name when set.
        /// </summary>
        [XmlAttribute]
        public string Label { get; set; }

        [XmlAttribute]
        public string Unit { get; set; }

        [XmlAttribute]
        public int DecimalPrecision { get; set; }

        /// <summary>
        /// Set by the serializer when the DecimalPrecision attribute is present.
        /// </summary>
        [XmlIgnore]
        public bool DecimalPrecisionSpecified { get; set; }

        public string FormatLabel(string fieldName)
        {
            return string.IsNullOrEmpty(Label) ? fieldName : Label;
        }
    }
}
