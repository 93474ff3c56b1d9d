namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard
{
	/// <summary>
	/// A widget to print: its titles and the chart image the client rendered (a base64 data URL).
	/// </summary>
	public class PrintViewModel
	{
		public string Title { get; set; }

		public string Subtitle { get; set; }

		public string ImageData { get; set; }
	}
}
