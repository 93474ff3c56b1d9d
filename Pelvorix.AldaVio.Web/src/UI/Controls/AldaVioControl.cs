namespace Pelvorix.AldaVio.Web.UI.Controls
{
    using Microsoft.TeamFoundation.WebAccess.UI;
    using Pelvorix.AldaVio.Web.Classes;
    using Pelvorix.AldaVio.Web.UI.Pages;
    using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;

    /// <summary>
    /// Base for controls hosted on an AldaVioPage. It resolves the shared user context when the
    /// control is created.
    /// </summary>
    public class AldaVioControl : WebAccessUserControl
    {
        protected readonly IUserContext userContext = ClientContainer.Instance.Resolve<IUserContext>();
        
        /// <summary>
        /// Gets the page.
        /// </summary>
        /// <value>The page.</value>
        public new AldaVioPage Page
        {
            get
            {
                // The cast throws if the control is placed on a page that is not an
                // AldaVioPage.
                return (AldaVioPage)base.Page;
            }
        }
    }
}
