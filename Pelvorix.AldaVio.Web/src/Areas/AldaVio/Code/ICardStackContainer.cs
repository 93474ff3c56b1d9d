/*
 * Declares a contract for any object that can supply a BacklogItems collection.
 */
using Pelvorix.AldaVio.Domain.Models;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code
{
    public interface ICardStackContainer
    {
        BacklogItems GetBacklogItems();
    }
}
