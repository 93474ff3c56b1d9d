using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Newtonsoft.Json.Linq;
using Pelvorix.AldaVio.Core.Configuration;

namespace Pelvorix.AldaVio.Core.Tfs.Adapter
{
    /// <summary>
    /// A work item type's name, fields, states and workflow, read once from the server type, so the
    /// definition holds no connection and can be kept.
    /// </summary>
    public class Tfs2013WorkItemTypeDefinition : IWorkItemTypeDefinition
    {
        private readonly List<string> states;
        private readonly Dictionary<string, IList<string>> transitionOriginStates;

        public Tfs2013WorkItemTypeDefinition(WorkItemType workItemType)
        {
            Name = workItemType.Name;
            Fields = workItemType.FieldDefinitions.Select(f => f.ReferenceName).ToList();
            states = workItemType.FieldDefinitions["System.State"].AllowedValues.ToList();
            transitionOriginStates = WorkItemDefinitionDocument.GetAllowedTransitionOriginStates(ToJson(workItemType.Export(false)));
        }

        public string Name { get; private set; }

        /// <summary>
        /// The reference names of the type's fields.
        /// </summary>
        public List<string> Fields { get; private set; }

        /// <summary>
        /// The type's states without the hidden state.
        /// </summary>
        public IEnumerable<string> GetAllowedStates(ProjectConfiguration projectConfig)
        {
            return states.Where(s => s != projectConfig.HiddenState).ToList();
        }

        public Dictionary<string, IList<string>> GetAllowedTransitionOriginStates()
        {
            return transitionOriginStates.ToDictionary(t => t.Key, t => (IList<string>)t.Value.ToList());
        }

        /// <summary>
        /// The transitions of the WITD workflow in the form WorkItemDefinitionDocument reads:
        /// {"transitions": {"Active": [{"to": "Closed"}], ...}}, one property per source state.
        /// </summary>
        private static JObject ToJson(XmlDocument definition)
        {
            var transitions = new JObject();
            foreach (XmlElement transition in definition.GetElementsByTagName("TRANSITION"))
            {
                var from = transition.GetAttribute("from");
                var targets = transitions[from] as JArray;
                if (targets == null)
                {
                    targets = new JArray();
                    transitions[from] = targets;
                }
                targets.Add(new JObject { ["to"] = transition.GetAttribute("to") });
            }
            return new JObject { ["transitions"] = transitions };
        }
    }
}
