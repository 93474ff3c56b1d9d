/*
 * Holds one Name read from an XML attribute, which stays empty when the attribute is absent.
 */
using System;
using System.Xml.Serialization;

namespace Pelvorix.AldaVio.Services.Configuration.FeaturesItems
{
    public class IncludedType
    {
        [XmlAttribute]
        public String Name { get; set; }

        public IncludedType()
        {
            Name = String.Empty;
        }
    }
}
