using System;

namespace Pelvorix.AldaVio.Core.Tfs
{
    /// <summary>
    /// A node of the project's iteration tree with its dates; undated iterations have null dates.
    /// </summary>
    public class Iteration : NamedPath
    {
        /// <summary>
        /// The last segment of the node's uri.
        /// </summary>
        public string Guid { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }
    }
}
