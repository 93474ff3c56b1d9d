/*
 * Builds the product backlog page bundles from the longest explicit script list among these
 * definitions. Plugins come first, then the license request script, then shared components mixed
 * with the ProductBacklog scripts, and jquery.noconflict.js comes last. The style bundle adds
 * tooltip, button group, chart, grid, dropdown, qtip and dialog stylesheets around the page's own
 * ProductBacklog.css and ProductBacklogArea.css.
 */
using System.Linq;
using System.Web.Optimization;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Bundles
{
    public class ProductBacklogBundle : JQueryBasedBundle
    {
        protected override string BundleName => "productbacklog";

        public override Bundle CreateStyleBundle()
        {
            var paths = BundleBase.PrependStylesheetPath("tipTip.css", "bootstrap.buttongroups.css", "ProductBacklog.css",
                "kendo.dataviz.css", "bootstrap.gridsystem.css", "bootstrap.dropdown.css",
                "jquery.qtip.css", "dialog-tfs2017.css", "ProductBacklogArea.css").ToArray();
            return base.CreateStyleBundle().Include(paths);
        }

        public override Bundle CreateScriptBundle()
        {
            // Each path sits on its own line so the order stays visible.
            // ProductBacklog/ProductBacklog.js is the last page script, after the tree view,
            // toolbar, quick-add, side panel and backlog item scripts, and only
            // jquery.noconflict.js follows it.
            var paths = BundleBase.PrependScriptPath(
                "Plugins/bootstrap.dropdown.js",
                "Plugins/jquery.tipTip.minified.js",
                "Plugins/jquery.mjs.nestedSortable.js",
                "Plugins/jquery.jeditable.minified.js",
                "Plugins/jquery.numeric.js",
                "Plugins/jquery.ui.datepicker-fr.js",
                "Plugins/jquery.qtip.js",
                "Plugins/kendo.dataviz.js",
                "Plugins/mustache.js",
                "Plugins/handlebars-v2.0.0.js",
                "Plugins/moment.js",
                "Plugins/primitives.latest.js",
                "Common/LicenseRequest.js",
                "Shared/IterationDetails.js",
                "Shared/FiltersMenu.js",
                "Shared/InPlaceEditor.js",
                "Shared/RecycleBin.js",
                "Shared/Burndown.js",
                "Shared/BurndownPopup.js",
                "Shared/SprintGoal.js",
                "Shared/TemplateManager.js",
                "Shared/ViewMenu.js",
                "Shared/BulkStateChangeDialog.js",
                "Shared/BulkOrderChangeDialog.js",
                "Shared/SelectionMenu.js",
                "ProductBacklog/TreeView.js",
                "Shared/TreeTypeDropDownExpandBehaviors.js",
                "ProductBacklog/Toolbar-2015.js",
                "Shared/QuickAddServices.js",
                "ProductBacklog/QuickAddProductBacklog.js",
                "ProductBacklog/SidePanelTabs.js", "ProductBacklog/SidePanel.js", "ProductBacklog/SidePanelBoxes-2015.js",
                "ProductBacklog/BacklogItems.js",
                "ProductBacklog/ProductBacklog.js",
                "Plugins/jquery.noconflict.js"
                ).ToArray();

            // Only this explicit list is included; unlike the dashboard, no whole folder is added.
            return base.CreateScriptBundle().Include(paths);
        }
    }
}
