using Pelvorix.AldaVio.Domain.Exceptions;
using Pelvorix.AldaVio.Domain.Properties;

namespace Pelvorix.AldaVio.Core.ProductBacklog
{
    /// <summary>
    /// None of the items asked to be ranked is on the backlog.
    /// </summary>
    public class NoItemsToRankException : AldaVioException
    {
        public NoItemsToRankException()
            : base(Resources.NoItemsToRank)
        {
        }
    }
}
