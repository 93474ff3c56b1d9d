/*
 * Holds a page's feature details and builds a client context for the page.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared
{
    using Client;

    public class PageViewModel : IClientViewModel
    {
        public string FeatureId { get; set; }
        public string FeatureName { get; set; }
        public string ActionLink { get; set; }
        public bool TypeAction { get; set; }

        /// <summary>
        /// Builds a new ClientContext whose Model is created with no arguments; none of this
        /// object's properties are copied into it.
        /// </summary>
        public ClientContext ToClientContext() =>
            new ClientContext
            {
                Model = new Model(
                )
            };
    }
}
