/*
 * XML shape of one team entry: name, root iteration, root area and security group. Each is a
 * string attribute and is left null when absent.
 */
using System.Xml.Serialization;

namespace Pelvorix.AldaVio.Domain.Settings
{
    public class TeamSetting
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("rootiteration")]
        public string RootIteration { get; set; }

        [XmlAttribute("rootarea")]
        public string RootArea { get; set; }

        [XmlAttribute("tfssecuritygroup")]
        public string TfsSecurityGroup { get; set; }
    }
}
