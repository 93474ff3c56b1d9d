using System.Xml.Serialization;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.Types
{
    public class StateColor
    {
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// The colour name the pages use as a style class.
        /// </summary>
        [XmlAttribute]
        public string Color { get; set; }
    }
}
