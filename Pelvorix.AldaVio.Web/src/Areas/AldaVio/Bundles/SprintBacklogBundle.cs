/*
 * Builds the sprint backlog page bundles. The style list is CustomBoardBundle's with
 * dialog-tfs2017.css added at the end. In the script list, SprintBacklog/SprintBacklog.js takes
 * the place of the two CustomBoard scripts and every other entry matches CustomBoardBundle's in
 * the same order, so an edit to a shared entry may belong in both files.
 */
using System.Linq;
using System.Web.Optimization;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Bundles
{
    public class SprintBacklogBundle : JQueryBasedBundle
    {
        protected override string BundleName => "sprintbacklog";

        public override Bundle CreateStyleBundle()
        {
            var paths = BundleBase.PrependStylesheetPath("tipTip.css",
                "bootstrap.buttongroups.css", "SprintBacklog.css", "bootstrap.dropdown.css", "kendo.dataviz.css","jquery.qtip.css", "dialog-tfs2017.css").ToArray();
            return base.CreateStyleBundle().Include(paths);
        }

        public override Bundle CreateScriptBundle()
        {
            var paths = BundleBase.PrependScriptPath("Plugins/primitives.latest.js", "Plugins/jquery.tipTip.minified.js", "Plugins/jquery.jeditable.minified.js",
                "Plugins/jquery.numeric.js", "Plugins/jquery.qtip.js",  "Plugins/bootstrap.dropdown.js", "Plugins/kendo.dataviz.js", "Plugins/moment.js",
                "Common/LicenseRequest.js", "Shared/TreeTypeDropDownExpandBehaviors.js", "Shared/RecycleBin.js",
                "Shared/SprintGoal.js", "Shared/Burndown.js", "Shared/BurndownPopup.js", "Shared/InPlaceEditor.js", "Shared/QuickAddTemplate.js",
                "Shared/IterationDetails.js", "Shared/FiltersMenu.js", "Shared/ViewMenu.js", "SprintBacklog/SprintBacklog.js",
                "SprintBoard/SprintBoardServices.js", "SprintBoard/Cards.js", "SprintBoard/Toolbar.js", "SprintBoard/ChildItemsPopup.js", 
                "Shared/QuickAddServices.js", "SprintBoard/QuickAddSprintBoard.js", "Plugins/jquery.noconflict.js"
                ).ToArray();
            return base.CreateScriptBundle().Include(paths);
        }
    }
}
