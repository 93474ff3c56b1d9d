/*
 * Builds the invalid-license page bundles from one stylesheet plus the license request, JSONP
 * plugin and page initialization scripts. Both path lists go through the base class helpers and
 * are turned into arrays for Include.
 */
using System.Linq;
using System.Web.Optimization;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Bundles
{
    public class InvalidLicenseBundle : JQueryBasedBundle
    {
        protected override string BundleName => "invalidlicense";

        public override Bundle CreateStyleBundle()
        {
            var paths = BundleBase.PrependStylesheetPath("InvalidLicense.css").ToArray();
            return base.CreateStyleBundle().Include(paths);
        }

        public override Bundle CreateScriptBundle()
        {
            var paths = BundleBase.PrependScriptPath("Common/LicenseRequest.js", "Plugins/jquery.jsonp.js", "Content/Scripts/Common/WebPageInitialization-tfs2017u1.js").ToArray();
            return base.CreateScriptBundle().Include(paths);
        }
    }
}
