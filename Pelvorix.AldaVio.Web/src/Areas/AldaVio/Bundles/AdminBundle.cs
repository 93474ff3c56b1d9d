/*
 * Adds one admin stylesheet and one admin script, each passed through the base class path helpers,
 * to the bundles the base class creates.
 */
using System.Linq;
using System.Web.Optimization;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Bundles
{
    public class AdminBundle : JQueryBasedBundle
    {
        protected override string BundleName => "admin";

        public override Bundle CreateStyleBundle()
        {
            var paths = BundleBase.PrependStylesheetPath("AdminAldaVio.css").ToArray();
            return base.CreateStyleBundle().Include(paths);
        }

        public override Bundle CreateScriptBundle()
        {
            var paths = BundleBase.PrependScriptPath("Admin/AdminAldaVio.js").ToArray();
            return base.CreateScriptBundle().Include(paths);
        }
    }
}
