/*
 * Inverts the "transitions" map of a work item type JSON object, keyed by source state with a list
 * of transitions that each name a "to" state, into a map from each target state to the states that
 * may move into it. A missing "transitions" token throws instead of returning an empty map.
 */
using Newtonsoft.Json.Linq;
using Pelvorix.AldaVio.Domain.Exceptions;
using Pelvorix.AldaVio.Domain.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvorix.AldaVio.Core.Tfs.Adapter
{
    public static class WorkItemDefinitionDocument
    {
        public static Dictionary<string, IList<string>> GetAllowedTransitionOriginStates(JObject workItemTypeJsonObject)
        {
            JToken transitionsToken = workItemTypeJsonObject["transitions"];

            if (transitionsToken == null) throw new AldaVioException(Resources.CannotReadWorkItemTypeTransitions);

            var result = new Dictionary<string, IList<string>>();

            foreach (JProperty sourceState in transitionsToken.Children<JProperty>())
            {
                string sourceStateName = sourceState.Name;

                if (string.IsNullOrWhiteSpace(sourceStateName)) continue;

                // First() is the property's value, the array of transitions out of this state.
                foreach (JToken transition in sourceState.First().Children())
                {
                    string targetStateName = transition["to"].Value<string>();

                    // Blank targets and self-transitions are skipped; for example New to Active
                    // and Resolved to Active give Active mapped to [New, Resolved].
                    if (string.IsNullOrWhiteSpace(targetStateName) || targetStateName.Equals(sourceStateName)) continue;

                    if (result.ContainsKey(targetStateName))
                        result[targetStateName].Add(sourceStateName);
                    else
                        result.Add(targetStateName, new List<string>() { sourceStateName });
                }
            }

            return result;
        }
    }
}
