/*
 * Supplies the script-only bundle named "dashboardplugins": it has no style bundle, and its script
 * bundle is built from four plugin files under the script path, passed on in the listed order.
 */
using System.Linq;
using System.Web.Optimization;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Bundles
{
    public class DashboardPluginsBundle : BundleBase
    {
        protected override string BundleName { get { return "dashboardplugins"; } }

        public override Bundle CreateStyleBundle()
        {
            // Returns null, so this bundle contributes no styles.
            return null;
        }

        public override Bundle CreateScriptBundle()
        {
            var paths = PrependScriptPath(new[]
                            {
                                "Plugins/jquery-1.8.2.js",
                                "Plugins/jquery.gridster.js",
                                "Plugins/kendo.dataviz.js",
                                "Plugins/jquery.noconflict.js",
                            }).ToArray();

            return CreateScriptBundle(paths);
        }
    }
}
