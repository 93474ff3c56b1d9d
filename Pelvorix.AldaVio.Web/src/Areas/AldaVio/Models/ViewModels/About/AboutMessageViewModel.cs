namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.About
{
    /// <summary>
    /// A message shown at the top of the about page, such as the outcome of a licence upload.
    /// </summary>
    public class AboutMessageViewModel
    {
        public string Message { get; set; }

        public string MessageType { get; set; }

        public string MessageIcon { get; set; }
    }
}
