/*
 * Supplies the script-only bundle named "productbacklogtreeviewplugins". It is built from three
 * plugin files; PrependScriptPath prefixes their relative paths, and CreateScriptBundle then
 * receives them as an array.
 */
using System.Linq;
using System.Web.Optimization;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Bundles
{
    public class ProductBacklogTreeViewBundle : BundleBase
    {
        protected override string BundleName { get { return "productbacklogtreeviewplugins"; } }

        public override Bundle CreateStyleBundle()
        {
            // Null means no stylesheet bundle exists under this name.
            return null;
        }

        public override Bundle CreateScriptBundle()
        {
            var paths = PrependScriptPath(new[]
                            {
                                "Plugins/jquery-1.9.1.js",
                                "Plugins/jquery-ui-1.10.2.custom.js",
                                "Plugins/primitives.latest.js"
                            }).ToArray();

            return CreateScriptBundle(paths);
        }
    }
}
