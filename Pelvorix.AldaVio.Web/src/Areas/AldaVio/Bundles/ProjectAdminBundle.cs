/*
 * Extends the jQuery-based defaults for the project admin page. Each method builds the base bundle
 * under the "projectAdmin" name and appends one admin-specific file after the shared ones.
 */
using System.Linq;
using System.Web;
using System.Web.Optimization;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Bundles
{
    public class ProjectAdminBundle : JQueryBasedBundle
    {
        protected override string BundleName
        {
            get { return "projectAdmin"; }
        }

        public override Bundle CreateStyleBundle()
        {
            var lessFiles = PrependStylesheetPath("AdminAldaVio.css").ToArray();

            // base.CreateStyleBundle reads the overridden BundleName, so the bundle holds
            // Common.css and then AdminAldaVio.css.
            return base.CreateStyleBundle()
                .Include(lessFiles);
        }

        public override Bundle CreateScriptBundle()
        {
            var javaScriptFiles = PrependScriptPath("Admin/ProjectAdminAldaVio.js").ToArray();

            // The admin script is included after the whole base jQuery list, so it loads after
            // jQuery and the common scripts.
            return base.CreateScriptBundle()
                .Include(javaScriptFiles);
        }
    }
}
