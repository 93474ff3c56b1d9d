/*
 * Defines the "dailybower" bundles: an empty stylesheet bundle and a script bundle of third-party
 * libraries, mostly from bower_components. AsIsBundleOrderer keeps the scripts in the listed
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Optimization;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Bundles
{
    public class DailyBowerBundle : BundleBase
    {
        protected override string BundleName
        {
            get { return "dailybower"; }
        }

        public override Bundle CreateStyleBundle()
        {
            var styles = new List<string>();

            // An empty array still yields a bundle at
            // "~/Areas/AldaVio/Content/styles/dailybower_bundle", only with no files in it.
            return CreateStyleBundle(styles.ToArray());
        }

        public override Bundle CreateScriptBundle()
        {
            // PrependPath is used because the list spans both the Public and Content folders. The
            // list has no jQuery file, while bootstrap.js and jquery-ui.js need jQuery loaded
            // before them.
            var javascriptFiles = PrependPath(
                "Public/bower_components/bootstrap/dist/js/bootstrap.js",
                "Public/bower_components/angular/angular.js",
                "Public/bower_components/angular-translate/angular-translate.js",
                "Public/bower_components/angular-ui-router/release/angular-ui-router.js",
                "Public/bower_components/angular-animate/angular-animate.js",
                "Public/bower_components/angular-ui-bootstrap-bower/ui-bootstrap-tpls.js",
                "Public/bower_components/jquery-ui/jquery-ui.js",
                "Content/Scripts/Plugins/moment.js",
                "Content/Scripts/Plugins/kendo.dataviz.js"
            ).ToArray();
            var bundle = CreateScriptBundle(javascriptFiles);
            // Without this orderer, the default orderer of System.Web.Optimization would decide
            // the file order instead of this list.
            bundle.Orderer = new AsIsBundleOrderer();

            return bundle;
        }
    }
}
