using System.Collections.Generic;
using Pelvorix.AldaVio.Domain.Models;

namespace Pelvorix.AldaVio.Domain.Projects
{
    /// <summary>
    /// The team field of a project whose teams are told apart by a field other than the area:
    /// the field, the team's default value and the values the team owns.
    /// </summary>
    public class TeamFieldConfiguration
    {
        public TeamFieldConfiguration()
        {
            TeamFieldsValue = new List<TeamField>();
        }

        public string ReferenceName { get; set; }

        public string DefaultValue { get; set; }

        public List<TeamField> TeamFieldsValue { get; set; }
    }
}
