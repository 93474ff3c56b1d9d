namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Configuration
{
    /// <summary>
    /// The settings tab: the user's board selection option and the sunset graph bounds.
    /// </summary>
    public class SettingsConfigurationViewModel
    {
        public bool RetainSelectionAcrossBoards { get; set; }

        public int DashboardSunsetGraphOptionalUpperBound { get; set; }

        public int DashboardSunsetGraphImportantUpperBound { get; set; }
    }
}
