/*
 * Maps the XML settings for one collection: its name attribute and one project element per
 * ProjectSetting. The list starts empty, so a new instance has no null list.
 */
namespace Pelvorix.AldaVio.Settings {
    public class CollectionSetting {
        [System.Xml.Serialization.XmlAttribute("name")]
        public string Name { get; set; }
        
        [System.Xml.Serialization.XmlElement("project")]
        public System.Collections.Generic.List<ProjectSetting> ProjectSettings { get; set; }

        public CollectionSetting() {
            ProjectSettings = new System.Collections.Generic.List<ProjectSetting>();
        }
    }
}
