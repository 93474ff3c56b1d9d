/*
 * Serves the admin pages of the AldaVio area: a project list, JSON endpoints that read and store
 * which projects are activated or lab-enabled, and license utilities. Before each action runs, the
 * controller hands the current web context to the shared context initializer, so the repositories
 * and services behind each action work against the current request. Save actions take a JSON
 * string from the client, deserialize it into a ProjectActivation and pass it to the
 * activated-projects repository. They return an empty result, so the client sees only the response
 * status.
 */
using System;
using System.Web.Mvc;
using System.Web.Routing;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Pelvorix.AldaVio.Domain.Core.Configuration;
using Pelvorix.AldaVio.Domain.Services.Licensing;
using Microsoft.TeamFoundation.Server.WebAccess.Admin;
using System.Web.Script.Serialization;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Services;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Admin;
using IActivatedProjectsRepository = Pelvorix.AldaVio.Domain.Core.Configuration.IActivatedProjectsRepository;




namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers
{
	[SupportedRouteArea("Admin", NavigationContextLevels.Application)]
	public class AdminAldaVioController : AdminAreaController
	{
		/// <summary>
		/// One serializer per controller instance; it parses the jsonData body of both save
		/// actions.
		/// </summary>
		private readonly JavaScriptSerializer javaScriptSerializer;
		private readonly IActivatedProjectsRepository activatedProjectRepository;
		private readonly ILicensingService licensingService;
		private readonly IProjectListPresenter projectListPresenter;
		private readonly ICatalogNodeRepository catalogNodeRepository;
		private readonly IContextProvider contextProvider;
		private readonly IContextInitializer contextInitializer;
		private readonly IPermissionService permissionService;

		public AdminAldaVioController(IActivatedProjectsRepository activatedProjectRepository, ILicensingService licensingService, IProjectListPresenter projectListPresenter, ICatalogNodeRepository catalogNodeRepository, IContextProvider contextProvider, IContextInitializer contextInitializer, IPermissionService permissionService)
		{
			javaScriptSerializer = new JavaScriptSerializer();
			this.activatedProjectRepository = activatedProjectRepository;
			this.licensingService = licensingService;
			this.projectListPresenter = projectListPresenter;
			this.catalogNodeRepository = catalogNodeRepository;
			this.contextProvider = contextProvider;
			this.contextInitializer = contextInitializer;
			this.permissionService = permissionService;
		}

		/// <summary>
		/// The web context is assigned before calling base, so any filter or action code that reads
		/// the context initializer already sees this request's context.
		/// </summary>
		protected override void OnActionExecuting(ActionExecutingContext filterContext)
		{
			InitContextProvider();
			base.OnActionExecuting(filterContext);
		}

		private void InitContextProvider()
		{
			contextInitializer.WebContext = TfsWebContext;
		}

		public override string AreaName => @"AldaVio";

		/// <summary>
		/// Base initialization runs first so route data is populated. The area is then forced to
		/// AreaName either as a route value, if one exists, or as a data token, so views resolve
		/// within this area.
		/// </summary>
		protected override void Initialize(RequestContext requestContext)
		{
			base.Initialize(requestContext);
			if (requestContext.RouteData.Values.ContainsKey("area"))
				requestContext.RouteData.Values["area"] = AreaName;
			else
				requestContext.RouteData.DataTokens["area"] = AreaName;

		}

		[HttpGet]
		public ActionResult Index()
		{
			// Index combines the sorted project catalog nodes with the caller's permission flag;
			// the presenter uses both to build the project list view model.
			var sortedProjectCatalogNodes = catalogNodeRepository.GetSortedProjectCatalogNodes();

			var hasPermission = permissionService.HasPermission(this);

			var viewModel = projectListPresenter.GetProjectListViewModel(hasPermission, sortedProjectCatalogNodes);
			return View(viewModel);
		}

		[HttpPost]
		public ActionResult SaveActivatedProjects(string jsonData)
		{
			// The whole deserialized activation is handed to the repository in one call; nothing
			// is merged with stored data here.
			var projectActivation = javaScriptSerializer.Deserialize<ProjectActivation>(jsonData);
			activatedProjectRepository.SetAllActivatedProjects(projectActivation);
			return new EmptyResult();
		}

		[HttpPost]
		public ActionResult SaveActivatedLabProjects(string jsonData)
		{
			var projectActivation = javaScriptSerializer.Deserialize<ProjectActivation>(jsonData);
			activatedProjectRepository.SetAllLabProjects(projectActivation);
			return new EmptyResult();
		}

		[HttpGet]
		public ActionResult GetActivatedProjects()
		{
			// AllowGet is required because MVC's Json result rejects GET requests by default.
			return Json(activatedProjectRepository.GetAllActivatedProjects(), JsonRequestBehavior.AllowGet);
		}

		[HttpGet]
		public ActionResult GetActivatedLabProjects()
		{
			return Json(activatedProjectRepository.GetAllLabProjects(), JsonRequestBehavior.AllowGet);
		}

		[HttpGet]
		public ActionResult LicenseUtils()
		{
			return View();
		}

		[HttpPost]
		public ActionResult Clear2012License()
		{
			// Delegates entirely to the licensing service and returns an empty body.
			licensingService.Clear();
			return new EmptyResult();
		}
		
		[HttpPost]
		public ActionResult ValidateLabAccess(string key)
		{
			// The view model is built with the permission flag fixed to true, before the key is
			// checked.
			var sortedProjectCatalogNodes = catalogNodeRepository.GetSortedProjectCatalogNodes();
			var viewModel = projectListPresenter.GetProjectListViewModel(true, sortedProjectCatalogNodes);
			// Only an exact match with this fixed key renders the LabProjectList view; any other
			// key, including null, reaches the throw and the request fails with an
			// ApplicationException.
			if (key == "LAB_ACCESS_KEY_PLACEHOLDER") 
				return View("LabProjectList", viewModel);
			throw new ApplicationException();
		}
	}
}
