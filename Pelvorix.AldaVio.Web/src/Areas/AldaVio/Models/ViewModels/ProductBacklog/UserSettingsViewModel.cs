/*
 * Holds the user's planning board display settings and renders them as JSON through a
 * JavaScriptSerializer created fresh on each ToJson call.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog
{
	public class UserSettingsViewModel
	{
		public bool QuickAddVisibleState { get; set; }
		public int SelectedTreeOrientation { get; set; }
		public int SelectedTreeGrouping { get; set; }
		public bool ShowWelcomeDialog { get; set; }

		/// <summary>
		/// Serializes all public properties, e.g. {"QuickAddVisibleState":true}.
		/// </summary>
		public string ToJson()
		{
			var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
			return serializer.Serialize(this);
		}
	}
}
