/*
 * View model for the About page: license holder, feature licenses, features open for trial,
 * messages and version. ToClientContext packages the nested licensing model, a fixed set of
 * localized strings and the URLs of two About actions for the client. The constructor creates
 * empty Messages, FeatureLicenses and FeaturesAvailableForTrial lists, but leaves
 * LicensingViewModel and LicenseMessages null.
 */
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Client;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;
using System;
using System.Collections.Generic;
using System.Web.Mvc;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.About
{
	public class AboutViewModel : IClientViewModel
	{
		public AboutViewModel()
		{
			Messages = new List<AboutMessageViewModel>();
			FeatureLicenses = new List<FeatureLicenseViewModel>();
			FeaturesAvailableForTrial = new List<string>();
		}

		public string PoweredBy { get; set; }

		public string LicensedTo { get; set; }

		public string HolderName { get; set; }

		public List<AboutMessageViewModel> Messages { get; set; }

		public List<FeatureLicenseViewModel> FeatureLicenses { get; set; }

		public List<string> FeaturesAvailableForTrial { get; set;  }

		public LicensingViewModel LicensingViewModel { get; set; }

		public IList<LicenseMessageViewModel> LicenseMessages { get; set; }

		public string Version { get; set; }

		public ClientContext ToClientContext()
		{
			// LicensingViewModel must be set before this call, since it is dereferenced here. Its
			// client context is paired under an empty key.
			return new ClientContext
			{
				Model = new Pair<string, ClientContext>(string.Empty, LicensingViewModel.ToClientContext()),
				Resources = GetResources(),
				Actions = GetActions()
			};
		}

		private static Dictionary<string, string> GetResources()
		{
			return new Dictionary<string, string>
			{
				{"RequiredField", Resources.RequiredField},
				{"InvalidEmail", Resources.InvalidEmail},
				{"ErrorOccurredVisitAldaVioToRequestTrial", Resources.ErrorOccurredVisitAldaVioToRequestTrial},
				{"TrialLicenseRequestConfirmationMessage", Resources.TrialLicenseRequestConfirmationMessage},
				{"OkayGotIt", Resources.OkayGotIt}
			};
		}

		private Dictionary<string, string> GetActions()
		{
			// The URLs are built when this method is called, pointing at the About controller's
			// GetMessage and SaveLicense actions.
			var urlHelper = UrlHelperFactory.GetUrlHelper();

			return new Dictionary<string, string>
			{
				{"GetMessage", urlHelper.Action("GetMessage", "About")},
				{"SaveLicense", urlHelper.Action("SaveLicense", "About")}
			};
		}
	}

	public class LicenseMessageViewModel
	{
		public string Message { get; set; }

		public string MessageType { get; set; }

		public string MessageIcon { get; set; }

		public string Visibility { get; set; }

		/// <summary>
		/// The factory sets the "warning" type and the "ui-icon-alert" icon and leaves Visibility
		/// null.
		/// </summary>
		public static LicenseMessageViewModel Warning(string message)
		{
			return new LicenseMessageViewModel{Message = message, MessageType = "warning", MessageIcon = "ui-icon-alert"};
		}
	}
}
