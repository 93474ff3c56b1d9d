namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.PlanningBoard
{
	public class UserSettingsViewModel
	{
		public bool QuickAddVisibleState { get; set; }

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
