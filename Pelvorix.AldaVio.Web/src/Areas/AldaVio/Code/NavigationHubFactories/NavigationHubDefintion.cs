using System;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.NavigationHubFactories
{
    /// <summary>
    /// Describes one feature tab for NavigationHubFactory; FeatureId must be a key in the service's
    /// order table, or ordering throws.
    /// </summary>
    public class NavigationHubDefintion
    {
        /// <summary>
        /// The Feature ID (ex. from FeatureConstants) of the tab you are cereating
        /// </summary>
        public string FeatureId { get; set; }
        /// <summary>
        /// Function that can be called to get the product display name at display time.
        /// </summary>
        public Func<string> ProductDisplayNameFetcher { get; set; }
        /// <summary>
        /// The name of the controller that will be responding to the request for the tab
        /// </summary>
        public string ControllerName { get; set; }
        /// <summary>
        /// The Type of the controller that will be responding to the request for the tab 
        /// </summary>
        public Type ControllerType { get; set; }
        /// <summary>
        /// The name of the gcommand fired when the tab is hit
        /// </summary>
        public string CommandName { get; set; }
    }
}
