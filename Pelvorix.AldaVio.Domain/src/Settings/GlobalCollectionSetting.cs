/*
 * XML shape of one collection entry: name and activated attributes plus repeated project elements.
 * The project list starts empty rather than null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Pelvorix.AldaVio.Domain.Settings
{
    public class GlobalCollectionSetting
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("activated")]
        public bool Activated { get; set; }

        [XmlElement("project")]
        public List<GlobalProjectSetting> Projects { get; set; }

        public GlobalCollectionSetting()
        {
            Projects = new List<GlobalProjectSetting>();
        }
    }
}
