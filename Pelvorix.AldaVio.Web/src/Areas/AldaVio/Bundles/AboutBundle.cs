/*
 * Builds the about page's bundles by adding two stylesheets and three scripts, run through the
 * base class path helpers, to the style and script bundles the base class creates.
 */
using System.Linq;
using System.Web.Optimization;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Bundles
{
    public class AboutBundle : JQueryBasedBundle
    {
        protected override string BundleName => "about";

        public override Bundle CreateStyleBundle()
        {
            // ToArray is needed because Bundle.Include takes a string array, and Include returns
            // the same bundle it was called on.
            var paths = BundleBase.PrependStylesheetPath("About.css", "dialog-tfs2017.css").ToArray();
            return base.CreateStyleBundle().Include(paths);
        }

        public override Bundle CreateScriptBundle()
        {
            var paths = BundleBase.PrependScriptPath("Common/LicenseRequest.js", "About/About.js", "Plugins/jquery.jsonp.js").ToArray();
            return base.CreateScriptBundle().Include(paths);
        }
    }
}
