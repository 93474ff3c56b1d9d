/*
 * Appends a stylesheet link with the given href to the page's server-side head. page.Header must
 * therefore exist when this is called, which requires a runat=server head.
 */
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code
{
    public class PageReferenceUtilities
    {
        public static void AddCssReference(string reference, Page page)
        {
            // Manually add CSS using ASPX.
            HtmlLink cssLink = new HtmlLink { Href = reference };
            cssLink.Attributes.Add("rel", "stylesheet");
            cssLink.Attributes.Add("type", "text/css");
            page.Header.Controls.Add(cssLink);
        }
    }
}
