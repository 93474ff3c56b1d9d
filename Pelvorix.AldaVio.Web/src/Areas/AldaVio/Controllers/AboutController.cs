/*
 * Serves the team-level About page and the licensing endpoints around it: it shows license
 * messages for a feature, uploads or saves a license, takes a license over, and clears stored
 * settings. Licensing work goes to the injected licensing service, and page models come from the
 * about presenter. Upload follows post-redirect-get: a helper builds the About model, appends
 * success or error messages, parks the model in TempData and redirects to Index, which shows that
 * stored model. SaveLicense and TakeOver answer with the URL from GetFeatureUrl so the client can
 * move on to the feature.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Pelvorix.AldaVio.Domain;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Services.Licensing;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Services;
using Microsoft.TeamFoundation.Server.WebAccess;
using System.Text;
using System.Web.Mvc;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Filters;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.About;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.About;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers
{
	[OutputCache(CacheProfile = "NoCache")]
	[RequireTeam]
	[SupportedRouteArea(NavigationContextLevels.Project | NavigationContextLevels.Team)]
	public class AboutController : AldaVioAgileController
	{
		private readonly IAboutPresenter aboutPresenter;
		private readonly ILicensingService licensingService;
		private readonly IPermissionService permissionService;

		/// <summary>
		/// Tells the base controller that this controller belongs to the About board.
		/// </summary>
		protected override BoardType BoardType
		{
			get { return BoardType.About; }
		}

		public AboutController(IApplicationContextInitializer applicationContextInitializer, IAboutPresenter aboutPresenter, ILicensingService licensingService, IPermissionService permissionService)
			: base(applicationContextInitializer)
		{
			this.aboutPresenter = aboutPresenter;
			this.licensingService = licensingService;
			this.permissionService = permissionService;
		}

		[HttpGet, ValidateLicense("")]
		public ActionResult Index()
		{
			AboutViewModel model;

			// A model left by one of the redirect helpers below takes priority, so messages added
			// during an upload survive the redirect. TempData entries last for one read, so a
			// later refresh builds a fresh model from the presenter.
			if (TempData.ContainsKey("aboutViewModel"))
			{
				model = (AboutViewModel)TempData["aboutViewModel"];
			}
			else
			{
				model = aboutPresenter.GetAboutViewModel(TfsWebContext);
			}

			return View(model);
		}

		[HttpGet]
		public ActionResult GetMessage(string featureId)
		{
			// A null model means the presenter has no message for this feature, and the caller
			// gets an empty response instead of the LicenseMessage partial.
			var viewModel = aboutPresenter.GetLicenseMessageViewModel(featureId);

			if (viewModel == null)
				return new EmptyResult();

			return PartialView("LicenseMessage", viewModel);
		}

		[HttpGet]
		public ActionResult GetMessageOnly(string featureId)
		{
			// Same lookup as GetMessage, but the model goes back as JSON, with GET explicitly
			// allowed.
			var viewModel = aboutPresenter.GetLicenseMessageViewModel(featureId);

			if (viewModel == null)
				return new EmptyResult();

			return Json(viewModel, JsonRequestBehavior.AllowGet);
		}

		[HttpGet]
		public ActionResult ResetAllSettings()
		{
			// Callers without permission get 403 before any registry entry is read or deleted.
			if (!permissionService.HasPermission(this))
				return new HttpStatusCodeResult(403);

			var registryService = TfsRequestContext.GetService<Microsoft.TeamFoundation.Framework.Server.IVssRegistryService>();
			var entries = registryService.ReadEntries(TfsRequestContext, "/**", false).Where(e => e.Path.Contains("AldaVio"));
			registryService.DeleteEntries(TfsRequestContext, entries.Select(entry => entry.Path).ToArray());

			return new EmptyResult();
		}

		[HttpPost, ValidateAntiForgeryToken]
		public ActionResult UploadLicense(HttpPostedFileBase data)
		{
			// A post without a file still ends on the About page, carrying an error message.
			if (data == null)
				return RedirectToNoLicenseSubmitted();

			// The whole posted file is read into a buffer sized by ContentLength and decoded as
			// UTF-8. A non-empty error list becomes one error message per entry; an empty list
			// gives the saved message.
			var buffer = new byte[data.ContentLength];
			data.InputStream.Read(buffer, 0, data.ContentLength);
			var fileText = Encoding.UTF8.GetString(buffer);
			var errors = licensingService.SaveLicense(fileText);

			return errors.Count > 0 ? RedirectToErrors(errors) : RedirectToLicenseSaved();
		}

		[HttpPost]
		public ActionResult SaveLicense(string featureId, string license)
		{
			licensingService.SaveLicense(license);

			return Content(GetFeatureUrl(featureId));
		}

		[HttpPost]
		public ActionResult TakeOver(string featureId, string user)
		{
			// Passes the feature, the user the license is taken from, and the current user's
			// unique name as the new holder.
			licensingService.TakeOverLicense(featureId, user, TfsWebContext.CurrentUserIdentity.UniqueName);

			return Content(GetFeatureUrl(featureId));
		}

		/// <summary>
		/// Matches exact brace-wrapped uppercase GUID strings to the Index action of one
		/// controller. Any other id, including the same GUID in lowercase, yields an empty string.
		/// </summary>
		private string GetFeatureUrl(string featureId)
		{
			switch (featureId)
			{
				case "{EE89CD2B-DC53-4EBD-B006-189045590244}":
					return Url.Action("Index", "ProductBacklog");

				case "{3A7B4F08-E8B6-4484-AE52-596BD51EFA83}":
					return Url.Action("Index", "SprintBacklog");

				case "{91409993-41D6-438F-AC01-54726BC4261A}":
					return Url.Action("Index", "CustomBoards");

				case "{38A43B67-B475-4F6E-BAD7-361AC67104EB}":
					return Url.Action("Index", "EstimationBoard");

				case "{1C558E5B-88D1-4042-B299-D01529A2A392}":
					return Url.Action("Index", "Dashboard");

				case "{86EBDF28-D8DF-4EDE-928C-F23BFC0A8065}":
					return Url.Action("Index", "ProductManagement");

				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// The three redirect helpers differ only in the messages they append; each stores the
		/// model under the key Index checks.
		/// </summary>
		private ActionResult RedirectToNoLicenseSubmitted()
		{
			var viewModel = aboutPresenter.GetAboutViewModel(TfsWebContext);

			viewModel.Messages.Add(new AboutMessageViewModel { Message = Resources.NoLicenseSubmitted, MessageType = "error", MessageIcon = "ui-icon-alert" });

			TempData["aboutViewModel"] = viewModel;

			return RedirectToAction("Index");
		}

		private ActionResult RedirectToLicenseSaved()
		{
			var viewModel = aboutPresenter.GetAboutViewModel(TfsWebContext);

			viewModel.Messages.Add(new AboutMessageViewModel { Message = Resources.LicenseHasBeenSaved, MessageType = "success", MessageIcon = "ui-icon-check" });

			TempData["aboutViewModel"] = viewModel;

			return RedirectToAction("Index");
		}

		private ActionResult RedirectToErrors(List<string> errors)
		{
			var viewModel = aboutPresenter.GetAboutViewModel(TfsWebContext);

			viewModel.Messages.AddRange(errors.Select(e => new AboutMessageViewModel { Message = e, MessageType = "error", MessageIcon = "ui-icon-alert" }));

			TempData["aboutViewModel"] = viewModel;

			return RedirectToAction("Index");
		}
	}
}
