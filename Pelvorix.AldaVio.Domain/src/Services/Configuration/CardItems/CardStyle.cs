/*
 * Holds one XML-serialized card colour rule that pairs a backlog item type with a colour. The
 * parameterless constructor chains to the typed one, so both give the colour "ghost".
 */
using System.Xml.Serialization;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.CardItems
{
    public class CardStyle
    {
        public const string DefaultBackgroundColor = "#BFFFBF";
        public const string CssPropertyBackgroundColor = "background-color";
        public CardStyle()
            : this(string.Empty)
        {
        }

        public CardStyle(string backlogItemType)
        {
            Color = "ghost";
            BacklogItemType = backlogItemType;
        }

        /// <summary>
        /// Serialized under the attribute name WorkItemType, not BacklogItemType.
        /// </summary>
        [XmlAttribute("WorkItemType")]
        public string BacklogItemType { get; set; }

        [XmlAttribute("Color")]
        public string Color { get; set; }
    }
}
