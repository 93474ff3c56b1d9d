/*
 * The XML-bound card layout for one work item type: a list of sections, whose reference names are
 * the fields the card uses.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.CardItems
{
  public class Card
  {
    /// <summary>
    /// These defaults stay in place when the XML has no WorkItemType attribute or no Sections
    /// element.
    /// </summary>
    public Card()
    {
      this.BacklogItemType = string.Empty;
      this.Sections = new List<Section>();
    }

    [XmlAttribute("WorkItemType")]
    public string BacklogItemType { get; set; }

    [XmlArray]
    [XmlArrayItem("Section")]
    public List<Section> Sections { get; set; }

    public IEnumerable<string> UsedFields
    {
      get
      {
        // This is a deferred query, so it follows Sections as they are at enumeration time. It
        // yields one name per section, duplicates included.
        return from section in this.Sections select section.ReferenceName;
      }
    }
  }
}
