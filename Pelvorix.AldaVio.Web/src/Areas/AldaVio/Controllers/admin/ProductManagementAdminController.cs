/*
 * Exposes product management settings for one project as JSON endpoints in the Admin route area,
 * reachable at project or team navigation level. Each action passes the project name and any
 * posted configuration to the injected admin service, then serializes whatever the service
 * returns. The controller holds no state of its own beyond that service, so actions can be called
 * in any order.
 */
using Pelvorix.AldaVio.Core.ProductManagement.Configuration;
using System;
using System.Web.Mvc;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers.api;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers.admin
{
    /// <summary>
    /// The output cache profile is named NoCache, and the route area is limited to project and team
    /// context levels.
    /// </summary>
    [OutputCache(CacheProfile = "NoCache"), SupportedRouteArea("Admin", NavigationContextLevels.Project | NavigationContextLevels.Team)]
    public class ProductManagementAdminController : ApiControllerBase
    {
        /// <summary>
        /// Assigned once by the constructor; every action delegates through it.
        /// </summary>
        private readonly IProductManagementAdminService _productManagementAdminService;

        public ProductManagementAdminController(IProductManagementAdminService productManagementAdminService)
        {
            _productManagementAdminService = productManagementAdminService;
        }

        /// <summary>
        /// Returns the full admin model as JSON rather than rendering a view.
        /// </summary>
        public ActionResult Index(string project)
        {
            var model = _productManagementAdminService.GetProductManagementAdminModel(project);

            return Json(model);
        }

        public ActionResult SaveProjectConfiguration(string project, ProductManagementConfiguration productManagementConfiguration)
        {
            var result = _productManagementAdminService.SaveProjectConfiguration(project, productManagementConfiguration);

            return Json(result);
        }

        public ActionResult SaveGeneralConfiguration(string project, ProductManagementGeneralConfiguration generalConfiguration)
        {
            var result = _productManagementAdminService.SaveGeneralConfiguration(project, generalConfiguration);

            return Json(result);
        }

        public ActionResult GetGeneralConfiguration(string project)
        {
            var generalConfiguration = _productManagementAdminService.GetGeneralConfiguration(project);

            return Json(generalConfiguration);
        }

        /// <summary>
        /// Calls GetProductManagementConfiguration only after IsConfigured confirms the project;
        /// otherwise it returns a JSON null, which callers must handle.
        /// </summary>
        public ActionResult GetProductManagementConfiguration(string project)
        {
            if (_productManagementAdminService.IsConfigured(project))
            {
                var result = _productManagementAdminService.GetProductManagementConfiguration(project);
                return Json(result);
            }
            else
                return Json(null);
        }
    }
}
