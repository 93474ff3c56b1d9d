/*
 * Builds the dashboard bundles. The style bundle gets grid layout, tooltip, dropdown, chart and
 * dashboard stylesheets. The script bundle gets every .js file in the Dashboard script folder plus
 * an explicit list of plugins and shared widget helpers.
 */
using System.Linq;
using System.Web.Optimization;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Bundles
{
    public class DashboardBundle : JQueryBasedBundle
    {
        protected override string BundleName => "dashboard";

        public override Bundle CreateStyleBundle()
        {
            var paths = BundleBase.PrependStylesheetPath("tipTip.css", "jquery.gridster.css", "bootstrap.buttongroups.css",
                "bootstrap.dropdown.css", "kendo.dataviz.css", "Dashboard.css", "dialog-tfs2017.css").ToArray();
            return base.CreateStyleBundle().Include(paths);
        }

        public override Bundle CreateScriptBundle()
        {
            var paths = BundleBase.PrependScriptPath("Common/LicenseRequest.js", "Plugins/jquery.gridster.js",
                "Plugins/bootstrap.dropdown.js", "Plugins/kendo.dataviz.js","Plugins/kendo.dataviz.core.js",
                "Plugins/kendo.dataviz.svg.js", "Plugins/kendo.dataviz.themes.js", "Plugins/kendo.dataviz.gauge.js",
                "Plugins/kendo.dataviz.canvas.js", "Plugins/jquery.tipTip.minified.js", "Plugins/mustache.js",
                "Plugins/html2canvas.js", "Plugins/moment.js", "Shared/SprintGoal.js", "Shared/IterationDetails.js",
                "Shared/TemplateManager.js", "Shared/Burndown.js", "Shared/WidgetEditorEventHelper.js",
                "Shared/WidgetEditorHelper.js", "Plugins/jquery.noconflict.js"
                ).ToArray();

            // The two-argument IncludeDirectory takes each file matching *.js in the Dashboard
            // folder without searching subfolders, so a script placed there is bundled without
            // editing this file. The explicit paths are added after the folder's files.
            return base.CreateScriptBundle()
                .IncludeDirectory("~/Areas/AldaVio/Content/Scripts/Dashboard", "*.js")
                .Include(paths);
        }
    }
}
