/*
 * Supplies the script-only bundle named "dataviz": the dashboard plugin set without the gridster
 * file, so three plugin paths under the script path, in the listed order.
 */
using System.Linq;
using System.Web.Optimization;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Bundles
{
    public class DataVizBundle : BundleBase
    {
        protected override string BundleName { get { return "dataviz"; } }

        public override Bundle CreateStyleBundle()
        {
            // There is no style bundle, so callers receive null.
            return null;
        }

        public override Bundle CreateScriptBundle()
        {
            var paths = PrependScriptPath(new[]
                            {
                                "Plugins/jquery-1.8.2.js",
                                "Plugins/kendo.dataviz.js",
                                "Plugins/jquery.noconflict.js",
                            }).ToArray();

            return CreateScriptBundle(paths);
        }
    }
}
