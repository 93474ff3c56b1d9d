/*
 * Builds the estimation board bundles by adding a CSS reset, board, qtip and dialog stylesheets,
 * and the license request, touch, qtip and estimation board scripts, to the base bundles.
 */
using System.Linq;
using System.Web.Optimization;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Bundles
{
    public class EstimationBoardBundle : JQueryBasedBundle
    {
        protected override string BundleName => "estimationboard";

        public override Bundle CreateStyleBundle()
        {
            var paths = BundleBase.PrependStylesheetPath("CssReset.css", "EstimationBoard.css",
                "jquery.qtip.css", "dialog-tfs2017.css", "dialog-tfs2017-Estimation.css").ToArray();
            return base.CreateStyleBundle().Include(paths);
        }

        public override Bundle CreateScriptBundle()
        {
            // jquery.ui.touch-punch.js is passed with the EstimationBoard folder prefix, not the
            // Plugins one.
            var paths = BundleBase.PrependScriptPath("Common/LicenseRequest.js", "EstimationBoard/jquery.ui.touch-punch.js",
                "Plugins/jquery.qtip.js", "EstimationBoard/EstimationBoard.js", "EstimationBoard/SettingsEditor.js").ToArray();
            return base.CreateScriptBundle().Include(paths);
        }
    }
}
