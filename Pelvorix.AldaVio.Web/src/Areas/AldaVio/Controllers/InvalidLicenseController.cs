/*
 * Handles requests to board features when a license may not allow them. Each feature action passes
 * a fixed feature id to ActionResultFor. That method builds a session context from the current
 * project, team and user and asks the licensing service to validate it. A valid check redirects to
 * the feature's own controller; otherwise it shows a page naming the feature and linking to the
 * about page. A separate action renders a view for the case where the number of users is exceeded,
 * built by the presenter from a feature name.
 */
using System.Web.Mvc;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;

using Pelvorix.AldaVio.Domain;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Services.Licensing;
using Pelvorix.AldaVio.Domain.Tfs;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.InvalidLicense;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;


namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers
{
	[RequireTeam]
	[OutputCache(CacheProfile = "NoCache")]
	[SupportedRouteArea(NavigationContextLevels.Project | NavigationContextLevels.Team)]
	public class InvalidLicenseController : AldaVioAgileController
	{
		private readonly IInvalidLicensePresenter invalidLicensePresenter;
		private readonly ILicensingService licensingService;

		/// <summary>
		/// Reports this controller to the base class as the invalid-license board type.
		/// </summary>
		protected override BoardType BoardType => BoardType.InvalidLicense;

		public InvalidLicenseController(IApplicationContextInitializer applicationContextInitializer, IInvalidLicensePresenter invalidLicensePresenter, ILicensingService licensingService) 
			: base(applicationContextInitializer)
		{
			this.invalidLicensePresenter = invalidLicensePresenter;
			this.licensingService = licensingService;
		}
		
		[HttpGet]
		public ActionResult Index()
		{
			// There is no feature page of its own here, so the bare index goes to the About
			// controller.
			return RedirectToAction("Index", "About");
		}

		[HttpGet]
		public ActionResult ProductBacklog()
		{
			// Each of these ids must be one FeatureConstants can map to a controller name and a
			// feature name, since ActionResultFor uses both lookups.
			return ActionResultFor("{EE89CD2B-DC53-4EBD-B006-189045590244}");
		}

		[HttpGet]
		public ActionResult SprintBacklog()
		{
			return ActionResultFor("{3A7B4F08-E8B6-4484-AE52-596BD51EFA83}");
		}

		[HttpGet]
		public ActionResult CustomBoards()
		{
			return ActionResultFor("{91409993-41D6-438F-AC01-54726BC4261A}");
		}

		[HttpGet]
		public ActionResult EstimationBoard()
		{
			return ActionResultFor("{38A43B67-B475-4F6E-BAD7-361AC67104EB}");
		}

		[HttpGet]
		public ActionResult Dashboard()
		{
			return ActionResultFor("{1C558E5B-88D1-4042-B299-D01529A2A392}");
		}

		[HttpGet]
		public ActionResult ProductManagement()
		{
				return ActionResultFor("{86EBDF28-D8DF-4EDE-928C-F23BFC0A8065}");
		}

		[HttpGet]
		public ActionResult Daily()
		{
				return ActionResultFor("{56385B03-0CC0-4ABF-AF82-44E7A6F0A2EE}");
		}

		[HttpGet]
		public ActionResult NumberOfUsersExceeded(string feature)
		{
			// The query-string feature name is turned into a feature id before the presenter
			// builds the view model.
			var viewModel = invalidLicensePresenter.GetInvalidLicenseViewModel(TfsWebContext, FeatureConstants.GetFeatureId(feature));
			return View(viewModel);
		}

		private ActionResult ActionResultFor(string featureId)
		{
			// Team comes from the request's team or the default one, so validation always receives
			// a team name alongside project and user.
			var tfsSessionContext = new TfsSessionContext
			{
				Project = TfsWebContext.Project.Name,
				Team = TfsWebContext.TfsRequestContext.GetRequestTeamOrDefault().Name,
				User = TfsWebContext.CurrentUserIdentity.UniqueName
			};

			// On success the target controller is the constant FeatureConstants returns for this
			// id, and its Index action is used.
			if (licensingService.Validate(featureId, tfsSessionContext))
				return RedirectToAction("Index", FeatureConstants.GetFeatureConstant(featureId));


			// TypeAction is false and the link is relative ("../_about"), so it resolves against
			// the current page's path.
			var model = new PageViewModel
			{
				FeatureId = featureId,
				FeatureName = FeatureConstants.GetFeatureName(featureId),
				ActionLink = "../_about",
				TypeAction = false
			};

			return View("Index", model);
		}
	}
}
