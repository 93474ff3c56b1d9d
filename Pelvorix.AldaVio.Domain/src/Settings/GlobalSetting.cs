/*
 * Root of the globalsettings XML: two flags that switch on per-project and per-collection
 * activation, plus repeated collection elements. The collection list starts empty, not null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Pelvorix.AldaVio.Domain.Settings
{
    [XmlRoot("globalsettings")]
    public class GlobalSetting
    {
        [XmlAttribute("perprojectactivation")]
        public bool PerProjectActivation { get; set; }

        [XmlAttribute("percollectionactivation")]
        public bool PerCollectionActivation { get; set; }

        [XmlElement("collection")]
        public List<GlobalCollectionSetting> Collections { get; set; }

        public GlobalSetting()
        {
            Collections = new List<GlobalCollectionSetting>();
        }
    }
}
