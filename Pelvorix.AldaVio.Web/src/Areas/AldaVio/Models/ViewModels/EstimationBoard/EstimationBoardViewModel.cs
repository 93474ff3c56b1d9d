/*
 * Carries the estimation board's data to the view and packs the part the browser script needs into
 * a ClientContext. ToClientContext combines a fixed id, the licensing data's own client context
 * and the effort-field flag with a resource text table and a table of action URLs built from a URL
 * helper obtained from UrlHelperFactory.
 */
using System.Collections.Generic;
using System.Web.Mvc;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Client;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.EstimationBoard
{

	public class EstimationBoardViewModel : IClientViewModel
	{
		public PageViewModel BacklogItems { get; set; }

		/// <summary>
		/// Keys are double estimate values, so each card list sits under one numeric estimate and
		/// is found by exact double equality.
		/// </summary>
		public Dictionary<double, IEnumerable<CardViewModel>> EstimationBoardItems { get; set; }
		public string IterationName { get; set; }
		public string AreaName { get; set; }
		public bool EffortFieldConfigured { get; set; }
		public LicensingViewModel LicensingViewModel { get; set; }

		public ClientContext ToClientContext()
		{
			// LicensingViewModel must be set before this call, because its ToClientContext is
			// invoked directly.
			return new ClientContext
			{
				Model = new
				{
					_Id = "{38A43B67-B475-4F6E-BAD7-361AC67104EB}",
					LicensingViewModel = LicensingViewModel.ToClientContext(),
					EffortFieldConfigured = EffortFieldConfigured
				},
				Resources = GetResources(),
				Actions = GetActions()
			};
		}

		static Dictionary<string, string> GetResources()
		{
			return new Dictionary<string, string>
			{
				{ "EffortFieldNotConfigured", Resources.EffortFieldNotConfigured }
			};
		}

		/// <summary>
		/// Four action keys point at the EstimationBoard controller and GetMessageOnly points at
		/// the About controller.
		/// </summary>
		static Dictionary<string, string> GetActions()
		{
			UrlHelper helper = UrlHelperFactory.GetUrlHelper();
			return new Dictionary<string, string>
				{
					{"SaveEffort", helper.Action("SaveEffort", "EstimationBoard")},
					{"ChangePage", helper.Action("ChangePage", "EstimationBoard")},
					{"GetSettingsEditor", helper.Action("GetSettingsEditor", "EstimationBoard")},
					{"SaveSettings", helper.Action("SaveSettings", "EstimationBoard")},
					{"GetMessageOnly", helper.Action("GetMessageOnly", "About") },
				};
		}
	}
}
