/*
 * Serializable settings object that pairs an iteration id with a list of fast-track columns; the
 * list starts empty, not null.
 */
using System;
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Domain.Models
{
    [Serializable]
    public class FastTrackConfiguration
    {
        public int IterationId { get; set; }

        public List<FastTrackColumn> Columns { get; set; }

        public FastTrackConfiguration()
        {
            Columns = new List<FastTrackColumn>();
        }
    }
}
