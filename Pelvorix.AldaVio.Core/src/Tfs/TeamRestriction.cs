using System.Collections.Generic;

namespace Pelvorix.AldaVio.Core.Tfs
{
    /// <summary>
    /// The areas and iterations a team is limited to; an empty list adds no filter for that kind.
    /// </summary>
    public class TeamRestriction
    {
        public TeamRestriction()
        {
            Areas = new List<Area>();
            Iterations = new List<Iteration>();
        }

        public List<Area> Areas { get; set; }

        public List<Iteration> Iterations { get; set; }
    }
}
