using System;
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Core.Tfs
{
    /// <summary>
    /// A team of a project with its members.
    /// </summary>
    public class Team
    {
        public Team()
        {
            Members = new List<TeamMember>();
        }

        public Guid Id { get; set; }

        public string Name { get; set; }

        public IList<TeamMember> Members { get; set; }
    }
}
