using System;

namespace Pelvorix.AldaVio.Core.Tfs
{
    /// <summary>
    /// A member of a team: the identity's id and display name.
    /// </summary>
    public class TeamMember
    {
        public Guid Guid { get; set; }

        public string Name { get; set; }
    }
}
