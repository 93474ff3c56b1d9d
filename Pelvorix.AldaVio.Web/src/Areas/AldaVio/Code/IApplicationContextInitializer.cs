/*
 * Initializes application context from a TFS web access controller and a board type.
 */
using Microsoft.TeamFoundation.Server.WebAccess;
using Pelvorix.AldaVio.Domain.Models.Context;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code
{
    public interface IApplicationContextInitializer
    {
        void Initialize(TfsController controller, BoardType boardType);
    }
}
