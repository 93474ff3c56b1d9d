using Pelvorix.AldaVio.Domain.Exceptions;
using Pelvorix.AldaVio.Domain.Properties;

namespace Pelvorix.AldaVio.Core.ProductBacklog
{
    /// <summary>
    /// The items asked to be ranked are on the backlog, but none of them has a rank field.
    /// </summary>
    public class NoRankableItemsToRankException : AldaVioException
    {
        public NoRankableItemsToRankException()
            : base(Resources.NoRankableItemsToRank)
        {
        }
    }
}
