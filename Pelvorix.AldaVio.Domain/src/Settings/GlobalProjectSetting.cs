/*
 * XML shape of one project entry: numeric id and activated attributes, and a teams wrapper holding
 * team elements. The team list starts empty.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Pelvorix.AldaVio.Domain.Settings
{
    public class GlobalProjectSetting
    {
        [XmlAttribute("id")]
        public int Id { get; set; }

        [XmlAttribute("activated")]
        public bool Activated { get; set; }

        [XmlArray("teams")]
        [XmlArrayItem("team")]
        public List<TeamSetting> Teams { get; set; }

        public GlobalProjectSetting()
        {
            Teams = new List<TeamSetting>();
        }
    }
}
