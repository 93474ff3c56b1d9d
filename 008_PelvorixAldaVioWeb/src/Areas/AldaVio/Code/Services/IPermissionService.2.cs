using System.Web.Mvc;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Services
{
    public interface IPermissionService
    {
        /// <summary>
        /// Tells whether the current user may use the given controller.
        /// </summary>
        bool HasPermission(ControllerBase controller);
    }
}
