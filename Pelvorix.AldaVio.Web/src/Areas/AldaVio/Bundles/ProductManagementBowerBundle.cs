/*
 * Defines the "productmanagementbower" bundles: an empty stylesheet bundle and a script bundle of
 * third-party libraries under Public/bower_components. The script list includes jQuery, the canvas
 * and PDF export libraries, angular with its add-ons, and a locale file chosen through
 * Resources.Localization.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Optimization;
using Pelvorix.AldaVio.Domain.Properties;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Bundles
{
    public class ProductManagementBowerBundle : BundleBase
    {
        protected override string BundleName
        {
            get { return "productmanagementbower"; }
        }

        public override Bundle CreateStyleBundle()
        {
            var styles = new List<string>();

            // With no files, the style bundle is still created at
            // "~/Areas/AldaVio/Content/styles/productmanagementbower_bundle" but holds nothing.
            return CreateStyleBundle(styles.ToArray());
        }

        public override Bundle CreateScriptBundle()
        {
            // jquery.js comes before jquery-ui.js and jquery.qtip.js, which need it. jspdf.js
            // precedes its plugins, which extend it, and angular.js precedes the angular add-on
            // modules. The locale entry is built when this method runs: if Resources.Localization
            // returned "fr-ca", the entry would be angular-locale_fr-ca.js. That value therefore
            // has to match a file name in angular-i18n for a locale to be loaded.
            var javascriptFiles = PrependPath(
                "Public/bower_components/jquery/dist/jquery.js",
                "Public/bower_components/html2canvas/build/html2canvas.js",
                "Public/bower_components/bower-jspdf/jspdf.js",
                "Public/bower_components/bower-jspdf/plugins/addhtml.js",
                "Public/bower_components/bower-jspdf/plugins/addimage.js",
                "Public/bower_components/bower-jspdf/plugins/annotations.js",
                "Public/bower_components/bower-jspdf/plugins/autoprint.js",
                "Public/bower_components/bower-jspdf/plugins/canvas.js",
                "Public/bower_components/bower-jspdf/plugins/cell.js",
                "Public/bower_components/bower-jspdf/plugins/context2d.js",
                "Public/bower_components/bower-jspdf/plugins/from_html.js",
                "Public/bower_components/bower-jspdf/plugins/javascript.js",
                "Public/bower_components/bower-jspdf/plugins/outline.js",
                "Public/bower_components/bower-jspdf/plugins/png_support.js",
                "Public/bower_components/bower-jspdf/plugins/split_text_to_size.js",
                "Public/bower_components/bower-jspdf/plugins/standard_fonts_metrics.js",
                "Public/bower_components/bower-jspdf/plugins/svg.js",
                "Public/bower_components/bower-jspdf/plugins/total_pages.js",
                "Public/bower_components/jquery-ui/jquery-ui.js",
                "Public/bower_components/angular/angular.js",
                "Public/bower_components/angular-hotkeys/build/hotkeys.js",
                "Public/bower_components/angular-animate/angular-animate.js",
                "Public/bower_components/angular-translate/angular-translate.js",
                "Public/bower_components/angular-ui-router/release/angular-ui-router.js",
                "Public/bower_components/angular-ui-sortable/sortable.js",
                "Public/bower_components/angular-ui-bootstrap-bower/ui-bootstrap-tpls.js",
                "Public/bower_components/angular-ui-utils/ui-utils.js",
                "Public/bower_components/angular-i18n/angular-locale_" + Resources.Localization + ".js",
                "Public/bower_components/qtip2/jquery.qtip.js",
                "Public/bower_components/underscore/underscore.js"
            ).ToArray();
            // The bundle URL is "~/bundles/productmanagementbower". No orderer is set, so the
            // default orderer of System.Web.Optimization applies.
            return CreateScriptBundle(javascriptFiles);
        }
    }
}
