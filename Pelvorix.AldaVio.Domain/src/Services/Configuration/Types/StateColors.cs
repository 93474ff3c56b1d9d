using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.Types
{
    /// <summary>
    /// The state colours of one work item type.
    /// </summary>
    public class StateColors
    {
        public StateColors()
        {
            States = new List<StateColor>();
        }

        [XmlAttribute("Name")]
        public string WorkItemType { get; set; }

        [XmlArray, XmlArrayItem("State")]
        public List<StateColor> States { get; set; }

        /// <summary>
        /// A state with no entry gives null.
        /// </summary>
        public StateColor FindByName(string state)
        {
            return States.FirstOrDefault(stateColor => stateColor.Name == state);
        }
    }
}
