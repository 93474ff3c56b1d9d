/*
 * XML-serializable settings for one project, keyed by its numeric id attribute: an activation
 * flag, a team-member limit and a list of team entries.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Pelvorix.AldaVio.Settings
{
    public class GlobalProjectSetting
    {
        [XmlAttribute(AttributeName = "id")]
        public int Id { get; set; }

        [XmlAttribute(AttributeName = "activated")]
        public bool Activated { get; set; }

        [XmlAttribute(AttributeName = "maxteammembers")]
        public int MaximumTeamMembers { get; set; }

        [XmlArray("teams")]
        [XmlArrayItem("team")]
        public List<TeamSetting> Teams { get; set; }
        public GlobalProjectSetting()
        {
            // These defaults stay in place when the XML omits them: a limit of 100 and no teams.
            MaximumTeamMembers = 100;
            Teams = new List<TeamSetting>();
        }
    }
}
