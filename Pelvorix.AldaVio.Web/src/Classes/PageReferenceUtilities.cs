/*
 * Adds a stylesheet link to a Web Forms page's head element.
 */
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Pelvorix.AldaVio.Web.Classes
{
    public class PageReferenceUtilities
    {
        public static void AddCssReference(string reference, Page page)
        {
            var link = new HtmlLink { Href = reference };

            link.Attributes.Add("rel", "stylesheet");
            link.Attributes.Add("type", "text/css");

            // This needs a server-side head on the page, because Page.Header is null without one.
            page.Header.Controls.Add(link);
        }
    }
}
