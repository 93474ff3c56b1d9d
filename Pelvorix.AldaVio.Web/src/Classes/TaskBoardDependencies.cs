/*
 * Registers the task board page's client dependencies. A fixed, ordered list of script paths is
 * added to the page's ScriptManager, and a list of style sheet paths is passed one by one to
 * PageReferenceUtilities. RegisterDependencies is the only public entry and runs the script step
 * before the style step. The instance holds nothing but the page, so it can be called once the
 * page is constructed and its ScriptManager exists.
 */
using System.Collections.Generic;
using System.Web.UI;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;

namespace Pelvorix.AldaVio.Web.Classes
{
    /// <summary>
    /// Adds the task board page's script and style references to its ScriptManager.
    /// </summary>
    public class TaskBoardDependencies
    {
        /// <summary>
        /// The page whose ScriptManager and style references are filled. It is set once in the
        /// constructor.
        /// </summary>
        private readonly UI.Pages.TaskBoard taskBoardPage;

        public TaskBoardDependencies(UI.Pages.TaskBoard taskBoardPage)
        {
            this.taskBoardPage = taskBoardPage;
        }

        /// <summary>
        /// Scripts are registered before style sheets. The two steps write to different targets and
        /// share no state.
        /// </summary>
        public void RegisterDependencies()
        {
            RegisterScripts();
            RegisterStyleSheets();
        }

        private void RegisterScripts()
        {
            // Assumes the page has a ScriptManager; without one this returns null and adding
            // scripts throws.
            var scriptManager = ScriptManager.GetCurrent(taskBoardPage);

            // Order matters: scripts load in the listed order, so jQuery and its plugins come
            // first, then the shared helpers, then the board classes. Each collection file
            // (parentCards, cards, warningZoneCards) precedes its item file.
            List<string> scriptReferences = new List<string>();

            // Paths are application-relative (~/) and ScriptReference resolves them against the
            // app root, so moving a file means editing its string here.
            scriptReferences.Add("~/AldaVio/Resources/Scripts/jQuery/jquery-1.7.1.min.js");
            scriptReferences.Add("~/AldaVio/Resources/Scripts/jQuery/jquery-ui-1.8.18.custom.min.js");
            scriptReferences.Add("~/AldaVio/Resources/Scripts/jQuery/jquery-plugin.js");
            scriptReferences.Add("~/AldaVio/Resources/Scripts/jQuery/scrollEvents.js");
            scriptReferences.Add("~/AldaVio/Resources/Scripts/jQuery/jquery.jeditable.mini.js");
            scriptReferences.Add("~/AldaVio/Resources/Scripts/jQuery/jquery.numeric.js");
            scriptReferences.Add("~/AldaVio/Resources/Scripts/jQuery/tooltip.edited.min.js");
            scriptReferences.Add("~/AldaVio/Resources/Scripts/jQuery/tooltip.dynamic.min.js");

            scriptReferences.Add("~/AldaVio/Resources/Scripts/errorHandler.js");
            scriptReferences.Add("~/AldaVio/Resources/Scripts/Reports.js");
            scriptReferences.Add("~/AldaVio/Resources/Scripts/aldavio.js");
            scriptReferences.Add("~/AldaVio/Resources/Scripts/workItemConfiguration.js");
            scriptReferences.Add("~/AldaVio/Resources/Scripts/visibleWorkItemTypes.js");
            scriptReferences.Add("~/AldaVio/Resources/Scripts/visibleWorkItemType.js");

            scriptReferences.Add("~/AldaVio/Resources/Scripts/TaskBoard/taskBoard.js");
            scriptReferences.Add("~/AldaVio/Resources/Scripts/TaskBoard/header.js");
            scriptReferences.Add("~/AldaVio/Resources/Scripts/TaskBoard/pagination.js");
            scriptReferences.Add("~/AldaVio/Resources/Scripts/TaskBoard/parentCards.js");
            scriptReferences.Add("~/AldaVio/Resources/Scripts/TaskBoard/parentCard.js");
            scriptReferences.Add("~/AldaVio/Resources/Scripts/TaskBoard/columns.js");
            scriptReferences.Add("~/AldaVio/Resources/Scripts/TaskBoard/column.js");
            scriptReferences.Add("~/AldaVio/Resources/Scripts/TaskBoard/columnDropZoneFactory.js");
            scriptReferences.Add("~/AldaVio/Resources/Scripts/TaskBoard/cards.js");
            scriptReferences.Add("~/AldaVio/Resources/Scripts/TaskBoard/card.js");
            scriptReferences.Add("~/AldaVio/Resources/Scripts/TaskBoard/warningZoneCards.js");
            scriptReferences.Add("~/AldaVio/Resources/Scripts/TaskBoard/warningZoneCard.js");
            // addChildMenu.js lives outside the TaskBoard folder but is listed among the board
            // scripts, after the card files.
            scriptReferences.Add("~/AldaVio/Resources/Scripts/addChildMenu.js");
            scriptReferences.Add("~/AldaVio/Resources/Scripts/TaskBoard/multipleStatePopup.js");

            // Ajax and the manager scripts come after the board classes, so the board files cannot
            // rely on them while they load.
            scriptReferences.Add("~/AldaVio/Resources/Scripts/Ajax.js");
            scriptReferences.Add("~/AldaVio/Resources/Scripts/tooltipManager.js");
            scriptReferences.Add("~/AldaVio/Resources/Scripts/inPlaceEditManager.js");
            scriptReferences.Add("~/AldaVio/Resources/Scripts/teamManager.js");

            // The charting library is added last, so nothing earlier in the list can depend on it
            // at load time.
            scriptReferences.Add("~/AldaVio/Resources/Scripts/KendoUI/kendo.dataviz.min.js");

            // ScriptReference entries are emitted in the order added, which keeps the dependency
            // order above.
            scriptReferences.ForEach(scriptReference => scriptManager.Scripts.Add(new ScriptReference(scriptReference)));
        }

        private void RegisterStyleSheets()
        {
            // Style sheets bypass the ScriptManager; each path goes through PageReferenceUtilities
            // with the page as target.
            var cssReferences = new List<string>();

            // taskBoard.css is listed first, so common.css, jQuery.css and the chart style sheet
            // win any rule that conflicts with it.
            cssReferences.Add("~/AldaVio/Resources/Styles/taskBoard.css");
            cssReferences.Add("~/AldaVio/Resources/Styles/common.css");
            cssReferences.Add("~/AldaVio/Resources/Styles/jQuery.css");
            cssReferences.Add("~/AldaVio/Resources/Styles/kendo.dataviz.min.css");

            // Style sheets later in the list override earlier ones when rules conflict.
            cssReferences.ForEach(cssReference => PageReferenceUtilities.AddCssReference(cssReference, taskBoardPage));
        }

    }
}
