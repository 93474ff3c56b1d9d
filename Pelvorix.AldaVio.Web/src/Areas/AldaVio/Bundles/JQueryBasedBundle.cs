/*
 * Default bundles for jQuery-based pages: Common.css as the only stylesheet, plus a fixed list of
 * plugins and common scripts from Content/Scripts with jQuery first. Subclasses can supply only
 * BundleName, or they can call these methods through base and Include their own files afterwards.
 */
using System.Linq;
using System.Web;
using System.Web.Optimization;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Bundles
{
    public abstract class JQueryBasedBundle : BundleBase
    {
        public override Bundle CreateStyleBundle()
        {
            // With the name "projectAdmin", this becomes
            // "~/Areas/AldaVio/Content/styles/projectAdmin_bundle" containing Common.css.
            var lessFiles = PrependStylesheetPath("Common.css").ToArray();

            return CreateStyleBundle(lessFiles);
        }

        public override Bundle CreateScriptBundle()
        {
            // jQuery is first because jquery-ui.js and jquery.validate.js, listed right after it,
            // need it loaded before them.
            var javaScriptFiles = PrependScriptPath(
                "Plugins/jquery-1.11.2.js",
                "Plugins/jquery-ui.js",
                "Plugins/jquery.validate.js",
                "Common/Ajax.js",
                "Common/Spinner.js",
                "Common/DialogHelper.js",
                "Common/Messages.js",
                "Common/Helpers.js",
                "Common/platform-tfs2017.js",
                "plugins/MicrosoftAjax-4.0.0.0.js",
                "Common/WebAccessUtilities-2017u1.js",
                "Common/WebPageInitialization-tfs2017u1.js",
                "Common/WebsiteUrlRelease.js").ToArray();

            return CreateScriptBundle(javaScriptFiles);
        }
    }
}
