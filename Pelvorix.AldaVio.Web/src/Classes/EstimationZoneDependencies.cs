using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using Pelvorix.AldaVio.Web.UI.Pages;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;

namespace Pelvorix.AldaVio.Web.Classes
{
    /// <summary>
    /// Set of scripts and style references required by <see cref="EstimationZone" />.
    /// </summary>
    public class EstimationZoneDependencies
    {
        /// <summary>
        /// Page that receives both the script references and the style sheet references.
        /// </summary>
        private readonly EstimationZone estimationZonePage;

        /// <summary>
        /// Instantiates <see cref="EstimationZoneDependencies" />.
        /// </summary>
        /// <param name="estimationZonePage"/>
        public EstimationZoneDependencies(EstimationZone estimationZonePage)
        {
            this.estimationZonePage = estimationZonePage;
        }

        /// <summary>
        /// Registers all defined dependencies to the provided <see cref="EstimationZone" />.
        /// </summary>
        public void RegisterDependencies()
        {
            // Scripts are registered before style sheets; each step builds its own list and adds
            // the entries in list order.
            RegisterScripts();
            RegisterStyleSheets();
        }

        private void RegisterScripts()
        {
            // ScriptManager.GetCurrent returns null when the page has no ScriptManager, so this
            // needs a page that declares one.
            var scriptManager = ScriptManager.GetCurrent(estimationZonePage);
            // References are added to the ScriptManager in list order. jQuery UI, qTip and
            // touch-punch are jQuery plugins, so jQuery is listed before them.
            var scripts = new List<string>();
            
            scripts.Add("~/AldaVio/Resources/Scripts/aldavio.js");
            scripts.Add("~/AldaVio/Resources/Scripts/jQuery/jquery-1.7.1.min.js");
            scripts.Add("~/AldaVio/Resources/Scripts/jQuery/jquery-ui-1.8.18.custom.min.js");
            scripts.Add("~/AldaVio/Resources/Scripts/jQuery/jquery.qtip.minified.js");
            scripts.Add("~/AldaVio/Resources/Scripts/jQuery/jquery.ui.touch-punch.js");
            scripts.Add("~/AldaVio/Resources/Scripts/EstimationZone/EstimationZone.js");

            // Each app-relative path, such as ~/AldaVio/Resources/Scripts/aldavio.js, becomes one
            // ScriptReference; ScriptManager resolves the tilde against the application root.
            scripts.ForEach(scriptReference => scriptManager.Scripts.Add(new ScriptReference(scriptReference)));
        }
        
        private void RegisterStyleSheets()
        {
            var styleSheets = new List<string>();
            
            // The reset sheet is listed first and the qTip sheet last.
            styleSheets.Add("~/AldaVio/Resources/Styles/CssReset.css");
            styleSheets.Add("~/AldaVio/Resources/Styles/EstimationZone.css");
            styleSheets.Add("~/AldaVio/Resources/Styles/jquery.qtip.css");

            // Each path is handed to PageReferenceUtilities together with the page, one call per
            // sheet in list order.
            styleSheets.ForEach(cssReference => PageReferenceUtilities.AddCssReference(cssReference, estimationZonePage));
        }
    }
}
