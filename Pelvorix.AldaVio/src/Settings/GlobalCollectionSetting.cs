/*
 * XML-serializable activation settings for one project collection, matched by its name attribute.
 * Holds an activated flag and per-project entries stored as repeated project elements; the list
 * starts empty.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Pelvorix.AldaVio.Settings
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
