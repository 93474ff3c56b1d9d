/*
 * Answers feature routes for a project that is not activated. Each feature action renders the
 * Index view with a page model naming that feature and a fixed pricing link, while Index itself
 * redirects to the About page.
 */
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Services.Licensing;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using System.Web.Mvc;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers
{
    [RequireTeam]
    [SupportedRouteArea(NavigationContextLevels.Project)]
    [OutputCache(CacheProfile = "NoCache")]
    public class ProjectNotActivatedController : AldaVioAgileController
    {
        protected override BoardType BoardType
        {
            get { return BoardType.ProjectLevel; }
        }

        public ProjectNotActivatedController(IApplicationContextInitializer applicationContextInitializer) : base(applicationContextInitializer)
        {
        }

        [HttpGet]
        public ActionResult Index()
        {
            // Index has no feature of its own, so it redirects to About's Index action.
            return RedirectToAction("Index", "About");
        }

        [HttpGet]
        public ActionResult ProductBacklog()
        {
            return ActionResultFor(FeatureConstants.ProductBacklog);
        }

        [HttpGet]
        public ActionResult SprintBacklog()
        {
            return ActionResultFor(FeatureConstants.SprintBacklog);
        }

        [HttpGet]
        public ActionResult CustomBoards()
        {
            return ActionResultFor(FeatureConstants.CustomizeBoards);
        }

        [HttpGet]
        public ActionResult EstimationBoard()
        {
            return ActionResultFor(FeatureConstants.EstimationBoard);
        }

        [HttpGet]
        public ActionResult Daily()
        {
            return ActionResultFor(FeatureConstants.Standup);
        }

        [HttpGet]
        public ActionResult Dashboard()
        {
            return ActionResultFor(FeatureConstants.Dashboard);
        }

        [HttpGet]
        public ActionResult ProductManagement()
        {
            // The ProductManagement route reports the Analytics feature.
            return ActionResultFor(FeatureConstants.Analytics);
        }

        /// <summary>
        /// Builds the shared page model: featureId is kept as given, and its display name comes
        /// from FeatureConstants.GetFeatureName. ActionLink points at a fixed external pricing
        /// page, and TypeAction is true for every feature. The view is named explicitly because the
        /// calling actions have different names.
        /// </summary>
        private ActionResult ActionResultFor(string featureId)
        {
            var pageViewModel = new PageViewModel()
            {
                FeatureId = featureId,
                FeatureName = FeatureConstants.GetFeatureName(featureId),
                ActionLink = "http://vendor.example/en/pricing/",
                TypeAction = true
            };
            return View("Index", (object)pageViewModel);
        }
    }
}
