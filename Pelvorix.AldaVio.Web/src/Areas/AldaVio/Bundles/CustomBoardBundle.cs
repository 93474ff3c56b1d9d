/*
 * Builds the custom board page's bundles. The style bundle gets tooltip, button group, dropdown,
 * chart and qtip stylesheets plus SprintBacklog.css. The script bundle gets plugins, shared
 * components, the two CustomBoard scripts and the SprintBoard scripts.
 */
using System.Linq;
using System.Web.Optimization;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Bundles
{
    public class CustomBoardBundle : JQueryBasedBundle
    {
        protected override string BundleName => "customboard";

        public override Bundle CreateStyleBundle()
        {
            var paths = BundleBase.PrependStylesheetPath("tipTip.css",
                "bootstrap.buttongroups.css", "SprintBacklog.css", "bootstrap.dropdown.css", "kendo.dataviz.css","jquery.qtip.css").ToArray();
            return base.CreateStyleBundle().Include(paths);
        }

        public override Bundle CreateScriptBundle()
        {
            // Apart from the two CustomBoard entries, this list is the same as
            // SprintBacklogBundle's script list, in the same order, so a change to a shared or
            // SprintBoard entry may also be needed there. Like the other board lists, it ends with
            // Plugins/jquery.noconflict.js.
            var paths = BundleBase.PrependScriptPath("Plugins/primitives.latest.js", "Plugins/jquery.tipTip.minified.js", "Plugins/jquery.jeditable.minified.js",
                "Plugins/jquery.numeric.js", "Plugins/jquery.qtip.js",  "Plugins/bootstrap.dropdown.js", "Plugins/kendo.dataviz.js", "Plugins/moment.js",
                "Common/LicenseRequest.js", "Shared/TreeTypeDropDownExpandBehaviors.js", "Shared/RecycleBin.js",
                "Shared/SprintGoal.js", "Shared/Burndown.js", "Shared/BurndownPopup.js", "Shared/InPlaceEditor.js", "Shared/QuickAddTemplate.js",
                "Shared/IterationDetails.js", "Shared/FiltersMenu.js", "Shared/ViewMenu.js","CustomBoard/CustomIterationsAndAreasFilterDialog.js", "CustomBoard/CustomBoard.js",
                "SprintBoard/SprintBoardServices.js", "SprintBoard/Cards.js", "SprintBoard/Toolbar.js", "SprintBoard/ChildItemsPopup.js", 
                "Shared/QuickAddServices.js", "SprintBoard/QuickAddSprintBoard.js", "Plugins/jquery.noconflict.js").ToArray();
            return base.CreateScriptBundle().Include(paths);
        }
    }
}
