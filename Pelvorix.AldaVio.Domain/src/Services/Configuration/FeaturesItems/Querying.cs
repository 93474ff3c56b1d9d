using System.Xml.Serialization;
using Pelvorix.AldaVio.Domain.Daos.Wiql;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.FeaturesItems
{
    /// <summary>
    /// How the boards query their work items: the link mode and the most items a board loads.
    /// </summary>
    public class Querying
    {
        [XmlAttribute]
        public QueryMode Mode { get; set; }

        [XmlAttribute]
        public int MaximumWorkItems { get; set; }
    }
}
