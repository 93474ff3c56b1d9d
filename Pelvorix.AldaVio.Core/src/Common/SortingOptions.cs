/*
 * Holds a sort field and sort order as plain serializable strings.
 */
namespace Pelvorix.AldaVio.Core.Common
{
    using System;

    [Serializable]
    public class SortingOptions
    {
        public string SortField { get; set; }

        public string SortOrder { get; set; }
    }
}
