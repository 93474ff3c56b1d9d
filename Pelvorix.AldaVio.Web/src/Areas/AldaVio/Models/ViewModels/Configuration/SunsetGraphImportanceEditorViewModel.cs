namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Configuration
{
    /// <summary>
    /// The two bounds of the sunset graph's importance bands.
    /// </summary>
    public class SunsetGraphImportanceEditorViewModel
    {
        public int DashboardSunsetGraphOptionalUpperBound { get; set; }

        public int DashboardSunsetGraphImportantUpperBound { get; set; }
    }
}
