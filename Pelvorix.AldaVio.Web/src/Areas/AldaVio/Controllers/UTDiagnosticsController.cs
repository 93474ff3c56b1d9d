/*
 * Serves the diagnostics page, whose model holds only a base API URL built from the Initiative
 * controller's Index route. Both actions build the same model and render the same Index view, but
 * only Index runs the license and configuration filters first.
 */
using System.Web.Mvc;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Filters;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers
{
    [RequireTeam]
    [SupportedRouteArea(NavigationContextLevels.Project | NavigationContextLevels.Team)]
    [OutputCache(CacheProfile = "NoCache")]
    public class UTDiagnosticsController : AldaVioAgileController
    {
        protected override BoardType BoardType => BoardType.Diagnostics;

        public UTDiagnosticsController(
            IApplicationContextInitializer applicationContextInitializer)
            : base(applicationContextInitializer)
        {
        }
        
        [HttpGet]
        [ValidateLicense("{EE89CD2B-DC53-4EBD-B006-189045590244}")]
        [ValidateConfiguration]
        public ActionResult Index()
        {
            // Url.Action gives the route to Initiative/Index, and TrimController shortens it
            // before it reaches the view.
            var viewModel = new ViewModel
            {
                BaseApiUrl = Url.Action("Index", "Initiative").TrimController()
            };

            return View(viewModel);
        }

        [HttpGet]
        public ActionResult IndexWithoutValidation()
        {
            // Same model as Index, built without the license and configuration filters.
            var viewModel = new ViewModel
            {
                BaseApiUrl = Url.Action("Index", "Initiative").TrimController()
            };

            // The view is named explicitly because this action's own name has no matching view.
            return View("Index", viewModel);
        }

        /// <summary>
        /// Nested model carrying only the URL the view uses.
        /// </summary>
        public class ViewModel
        {
            public string BaseApiUrl { get; set; }
        }
    }
}
