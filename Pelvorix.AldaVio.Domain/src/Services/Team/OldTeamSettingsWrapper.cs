/*
 * Adapts a client TeamSettings object to ITeamSetting. Backlog iteration path, iteration paths and
 * team field pass straight through. The caller supplies the backlog iteration node id and the
 * default team field value, which the wrapped object does not provide. Team field values are
 * exposed as TeamFieldValueWrapper copies holding Value and IncludeChildren.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.ProcessConfiguration.Client;

namespace Pelvorix.AldaVio.Domain.Services.Team
{
    public class OldTeamSettingsWrapper : ITeamSetting
    {
        private readonly TeamSettings setting;

        public OldTeamSettingsWrapper(TeamSettings setting, int? id)
        {
            this.setting = setting;
            BacklogIterationNodeId = id;
        }
        
        public string BacklogIterationPath
        {
            get { return setting.BacklogIterationPath; }
        }

        public int? BacklogIterationNodeId { get; set; }

        public IEnumerable<string> IterationPaths
        {
            get { return setting.IterationPaths; }
        }

        public bool ShouldIncludeChildren(string projectName)
        {
            // SingleOrDefault throws if two team field values match projectName; no match yields
            // false rather than an error.
            var teamFieldValue = setting.TeamFieldValues.SingleOrDefault(tfv => tfv.Value == projectName);
            if (teamFieldValue == null)
            {
                return false;
            }

            return teamFieldValue.IncludeChildren;
        }

        public IEnumerable<ITeamFieldValue> TeamFieldValues
        {
            // Deferred Select: each enumeration builds fresh wrappers, so changing a wrapper does
            // not alter the underlying settings.
            get { return setting.TeamFieldValues.Select(Wrap); }
        }

        public string TeamFieldReferenceName
        {
            get { return setting.TeamField; }
        }

        public string TeamFieldDefaultValue { get; set; }

        private static ITeamFieldValue Wrap(TeamFieldValue value)
        {
            return new TeamFieldValueWrapper(value);
        }
    }

    public class TeamFieldValueWrapper : ITeamFieldValue
    {
        /// <summary>
        /// Leaves Value null and IncludeChildren false until the setters are used.
        /// </summary>
        public TeamFieldValueWrapper()
        {
        }
        
        public TeamFieldValueWrapper(TeamFieldValue value)
        {
            Value = value.Value;
            IncludeChildren = value.IncludeChildren;
        }

        public string Value { get; set; }
        
        public bool IncludeChildren { get; set; }
    }
}
