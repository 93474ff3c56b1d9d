/*
 * Registers the client scripts and style sheets that the planning board page needs.
 * RegisterDependencies adds the scripts to the page's current ScriptManager, then passes each
 * style sheet path to PageReferenceUtilities with the same page. The lists hold jQuery and its
 * plugins, the shared board scripts, the planning board's own scripts, and the Kendo charting
 * library with its styles.
 */
using System.Collections.Generic;
using System.Web.UI;
using Pelvorix.AldaVio.Web.UI.Pages;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;

namespace Pelvorix.AldaVio.Web.Classes
{
    public class PlanningBoardDependencies
    {
        private readonly PlanningBoard planningBoardPage;

        public PlanningBoardDependencies(PlanningBoard planningBoardPage)
        {
            this.planningBoardPage = planningBoardPage;
        }

        public void RegisterDependencies()
        {
            RegisterScripts();
            RegisterStyleSheets();
        }

        private void RegisterScripts()
        {
            // The page must already hold a ScriptManager, since its Scripts collection receives
            // every reference.
            var scriptManager = ScriptManager.GetCurrent(planningBoardPage);
            // Order matters here because the script manager keeps references in list order. jQuery
            // comes before jQuery UI and the plugins, and the nestedSortable script follows jQuery
            // UI, which it extends.
            var scriptReferences = new List<string>
            {
               "~/AldaVio/Resources/Scripts/jQuery/jquery-1.7.1.min.js",
               "~/AldaVio/Resources/Scripts/jQuery/jquery-ui-1.8.18.custom.min.js",
               "~/AldaVio/Resources/Scripts/jQuery/jquery-ui.nestedSortable.edited.js",
               "~/AldaVio/Resources/Scripts/jQuery/jquery-plugin.js",
               "~/AldaVio/Resources/Scripts/jQuery/jquery.jeditable.mini.js",
               "~/AldaVio/Resources/Scripts/jQuery/jquery.numeric.js",
               "~/AldaVio/Resources/Scripts/jQuery/tooltip.edited.min.js",
               "~/AldaVio/Resources/Scripts/jQuery/tooltip.dynamic.min.js",
               "~/AldaVio/Resources/Scripts/errorHandler.js",
               "~/AldaVio/Resources/Scripts/Reports.js",
               "~/AldaVio/Resources/Scripts/aldavio.js",
               "~/AldaVio/Resources/Scripts/workItemConfiguration.js",
               "~/AldaVio/Resources/Scripts/visibleWorkItemTypes.js",
               "~/AldaVio/Resources/Scripts/visibleWorkItemType.js",
               "~/AldaVio/Resources/Scripts/PlanningBoard/favoriteElements.js",
               "~/AldaVio/Resources/Scripts/PlanningBoard/iterations.js",
               "~/AldaVio/Resources/Scripts/PlanningBoard/areas.js",
               "~/AldaVio/Resources/Scripts/PlanningBoard/cardStacks.js",
               "~/AldaVio/Resources/Scripts/PlanningBoard/cards.js",
               "~/AldaVio/Resources/Scripts/PlanningBoard/header.js",
               "~/AldaVio/Resources/Scripts/PlanningBoard/planningBoard.js",
               "~/AldaVio/Resources/Scripts/PlanningBoard/sidePanel.js",
               "~/AldaVio/Resources/Scripts/PlanningBoard/area.js",
               "~/AldaVio/Resources/Scripts/PlanningBoard/iteration.js",
               "~/AldaVio/Resources/Scripts/PlanningBoard/iterationDetails.js",
               "~/AldaVio/Resources/Scripts/PlanningBoard/recycleBinButton.js",
               "~/AldaVio/Resources/Scripts/ajax.js",
               "~/AldaVio/Resources/Scripts/addChildMenu.js",
               "~/AldaVio/Resources/Scripts/tooltipManager.js",
               "~/AldaVio/Resources/Scripts/inPlaceEditManager.js",
               "~/AldaVio/Resources/Scripts/teamManager.js",
               "~/AldaVio/Resources/Scripts/KendoUI/kendo.dataviz.min.js"
            };

            // Each application-relative path becomes a ScriptReference, which the script manager
            // resolves when it renders the page.
            scriptReferences.ForEach(scriptReference => scriptManager.Scripts.Add(new ScriptReference(scriptReference)));
        }

        private void RegisterStyleSheets()
        {
            // Style sheets are handed to AddCssReference in this list order. The Kendo charting
            // styles come last, matching the Kendo script at the end of the script list.
            var styleReferences = new List<string>
            {
               "~/AldaVio/Resources/Styles/jQuery.css",
               "~/AldaVio/Resources/Styles/common.css",
               "~/AldaVio/Resources/Styles/planningBoard.css",
               "~/AldaVio/Resources/Styles/kendo.dataviz.min.css"
            };

            styleReferences.ForEach(cssReference => PageReferenceUtilities.AddCssReference(cssReference, planningBoardPage));
        }
    }
}
