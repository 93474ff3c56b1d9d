/*
 * Registers the client scripts and style sheets that the report viewer page needs.
 * RegisterDependencies runs the script step first and the style step second. Scripts go into the
 * page's current ScriptManager, and style sheets go through PageReferenceUtilities against the
 * same page.
 */
using System.Collections.Generic;
using System.Web.UI;
using Pelvorix.AldaVio.Web.Classes;
using Pelvorix.AldaVio.Web.AldaVio.UI.Pages;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;

namespace Pelvorix.AldaVio.Web.AldaVio.Classes
{
    public class ReportViewerDependencies
    {
        private readonly ReportViewer reportViewPage;

        public ReportViewerDependencies(ReportViewer reportViewPage)
        {
            this.reportViewPage = reportViewPage;
        }

        public void RegisterDependencies()
        {
            RegisterScripts();
            RegisterStyleSheets();
        }

        private void RegisterScripts()
        {
            // The page must already hold a ScriptManager. References are appended to its Scripts
            // collection in list order, so jQuery comes before the chart library and the
            // application scripts listed after it.
            var scriptManager = ScriptManager.GetCurrent(reportViewPage);
            var scriptReferences = new List<string>
            {
               "~/AldaVio/Resources/Scripts/jQuery/jquery-1.7.1.min.js",
               "~/AldaVio/Resources/Scripts/KendoUI/kendo.dataviz.min.js",
               "~/AldaVio/Resources/Scripts/aldavio.js",
               "~/AldaVio/Resources/Scripts/reports.js"
            };

            scriptReferences.ForEach(scriptReference => scriptManager.Scripts.Add(new ScriptReference(scriptReference)));
        }

        private void RegisterStyleSheets()
        {
            var styleReferences = new List<string>
            {
               "~/AldaVio/Resources/Styles/kendo.dataviz.min.css",
               "~/AldaVio/Resources/Styles/common.css"
            };

            styleReferences.ForEach(cssReference => PageReferenceUtilities.AddCssReference(cssReference, reportViewPage));
        }
    }
}
