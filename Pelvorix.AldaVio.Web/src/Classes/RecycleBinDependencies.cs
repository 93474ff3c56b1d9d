/*
 * Registers the client scripts and style sheets that the recycle bin page needs, with the same
 * pattern as the board pages: scripts go into the page's current ScriptManager, and style sheets
 * go through PageReferenceUtilities. The page reuses the planning board's cards and header scripts
 * and planningBoard.css alongside its own RecycleBin script and style.
 */
using System.Collections.Generic;
using System.Web.UI;
using Pelvorix.AldaVio.Web.UI.Pages;

namespace Pelvorix.AldaVio.Web.Classes
{
    public class RecycleBinDependencies
    {
        private readonly RecycleBin recycleBinPage;

        public RecycleBinDependencies(RecycleBin recycleBinPage)
        {
            this.recycleBinPage = recycleBinPage;
        }

        public void RegisterDependencies()
        {
            RegisterScripts();
            RegisterStyleSheets();
        }

        private void RegisterScripts()
        {
            var scriptManager = ScriptManager.GetCurrent(recycleBinPage);
            // jQuery is listed first so that the plugin, jQuery UI and application scripts after
            // it can use it, and the references keep this order in the script manager.
            var scriptReferences = new List<string>
            {
               "~/AldaVio/Resources/Scripts/jQuery/jquery-1.7.1.min.js",
               "~/AldaVio/Resources/Scripts/jQuery/jquery-plugin.js",
               "~/AldaVio/Resources/Scripts/jQuery/jquery-ui-1.8.18.custom.min.js",
               "~/AldaVio/Resources/Scripts/errorHandler.js",
               "~/AldaVio/Resources/Scripts/AldaVio.js",
               "~/AldaVio/Resources/Scripts/PlanningBoard/cards.js",
               "~/AldaVio/Resources/Scripts/PlanningBoard/header.js",
               "~/AldaVio/Resources/Scripts/RecycleBin/RecycleBin.js",
               "~/AldaVio/Resources/Scripts/ajax.js"
            };

            scriptReferences.ForEach(scriptReference => scriptManager.Scripts.Add(new ScriptReference(scriptReference)));
        }

        private void RegisterStyleSheets()
        {
            // Styles are handed to AddCssReference in this list order.
            var styleReferences = new List<string>
            {
               "~/AldaVio/Resources/Styles/common.css",
               "~/AldaVio/Resources/Styles/planningBoard.css",
               "~/AldaVio/Resources/Styles/recycleBin.css",
               "~/AldaVio/Resources/Styles/jQuery.css"
            };

            styleReferences.ForEach(cssReference => PageReferenceUtilities.AddCssReference(cssReference, recycleBinPage));
        }
    }
}
