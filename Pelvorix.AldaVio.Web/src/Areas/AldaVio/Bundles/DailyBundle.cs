/*
 * Builds the "daily" bundles. The stylesheet bundle depends on whether debugging is enabled for
 * the current request, and the script bundle holds the shared scripts and the daily-view scripts
 * in load order. Both overrides replace the JQueryBasedBundle lists instead of adding to them, so
 * neither Common.css nor the base jQuery script list is part of these bundles.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Optimization;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Bundles
{
    public class DailyBundle : JQueryBasedBundle
    {
        protected override string BundleName
        {
            // The name feeds both URLs: "~/Areas/AldaVio/Content/styles/daily_bundle" and
            // "~/bundles/daily".
            get { return "daily"; }
        }

        public override Bundle CreateStyleBundle()
        {
            // This method reads HttpContext.Current, so it has to run inside an HTTP request;
            // outside one that property is null and the access throws. With debugging off, the
            // list ends as style.min.css followed by the dialog theme stylesheet. With debugging
            // on, only the dialog theme remains.
            var styles = new List<string>();
            styles.AddRange(PrependStylesheetPath());

            // Add minified primary stylesheet if not in debug
            if (HttpContext.Current.IsDebuggingEnabled == false)
            {
                styles.AddRange(PrependStylesheetPath("style.min.css"));
            }

            // Add TFS 2017 theme
            styles.AddRange(PrependStylesheetPath("dialog-tfs2017.css"));

            // Every entry is already a full path under ~/Areas/AldaVio/Content/styles/, so the
            // base builder only sets the bundle URL and includes them.
            return CreateStyleBundle(styles.ToArray());
        }

        public override Bundle CreateScriptBundle()
        {
            // The list holds no angular core file; DailyBowerBundle's list carries angular and its
            // add-ons. In each folder that has a module.js, that file comes ahead of the other
            // files of that folder. app.js and module.js also come before every daily component
            // and service. Keep new files after the module file of their folder. The EN and FR
            // localization files are both included, so both languages ship in the same bundle.
            var javaScriptFiles = PrependPath(
                "Content/Scripts/Common/platform-tfs2017.js",
                "Public/App/Shared/lists.js",
                "Content/Scripts/Common/WebPageInitialization-tfs2017u1.js",
                "Content/Scripts/Plugins/MicrosoftAjax-4.0.0.0.js",
                "Public/App/Shared/services/tfsworkitemdialog-2017u1.js",
                "Content/Scripts/Plugins/jquery.numeric.js",
                "Public/App/Shared/http/module.js",
                "Public/App/Shared/directives/module.js",
                "Public/App/Shared/directives/card-tags-directive.js",
                "Public/App/Shared/directives/inlineedit.js",
                "Public/App/Shared/services/delayindicator.js",
                "Public/App/Shared/services/treedropdown.js",
                "Public/App/Shared/services/modal.js",
                "Public/App/Shared/services/notification.js",
                "Public/App/Shared/http/http.Service.js",
                "Public/App/Shared/directives/filter-dropdown.js",
                "Public/App/Shared/directives/delayindicator.js",
                "Public/App/Shared/burndown/module.js",
                "Public/App/Shared/burndown/localization/burndown.Localization.EN.js",
                "Public/App/Shared/burndown/localization/burndown.Localization.FR.js",
                "Public/App/Shared/burndown/burndown.Api.Service.js",
                "Public/App/Shared/burndown/burndown.Component.js",
                "Public/App/Daily/angular-http-case-converter.js",
                "Public/App/Daily/app.js",
                "Public/App/Daily/module.js",
                "Public/App/Daily/routes.js",
                "Public/App/Daily/localization/daily.Localization.EN.js",
                "Public/App/Daily/localization/daily.Localization.FR.js",
                "Public/App/Daily/daily.Culture.Factory.js",
                "Public/App/Daily/daily.Routing.Service.js",
                "Public/App/Daily/daily.WorkItemConversion.Service.js",
                "Public/App/Daily/daily.VisualStudioMenuToggle.Directive.js",
                "Public/App/Daily/daily.Flip.Directive.js",
                "Public/App/Daily/daily.DecimalFormatter.Service.js",
                "Public/App/Daily/daily.NumericInput.Directive.js",
                "Public/App/Daily/daily.HistoricData.Service.js",
                "Public/App/Daily/daily.Requirements.Component.js",
                "Public/App/Daily/daily.RequirementStateToSection.Service.js",
                "Public/App/Daily/daily.Api.Service.js",
                "Public/App/Daily/daily.Data.Service.js",
                "Public/App/Daily/daily.Yesterday.value.js",
                "Public/App/Daily/daily.TaskStateToSection.Service.js",
                "Public/App/Daily/daily.WorkItemEdit.Service.js",
                "Public/App/Daily/daily.WorkItemTypeColor.Service.js",
                "Public/App/Daily/daily.WorkItemState.Component.js",
                "Public/App/Daily/daily.avatar.Component.js",
                "Public/App/Daily/daily.Tasks.Component.js",
                "Public/App/Daily/daily.Task.Component.js",
                "Public/App/Daily/daily.Component.js",
                "Public/App/Daily/daily.Burndowns.Component.js",
                "Public/App/Daily/Warning/daily.Warnings.Component.js",
                "Public/App/Daily/daily.BurndownCollapsablePanel.component.js",
                "Public/App/Daily/daily.Help.Component.js",
                "Public/App/Daily/daily.TaskFilter.Service.js",
                "Public/App/Daily/daily.Requirement.Component.js",
                "Public/App/Daily/daily.RequirementFilter.Service.js",
                "Public/App/Daily/daily.RequirementsPaging.Component.js",
                "Public/App/Daily/daily.RequirementCard.Component.js",
                "Public/App/Daily/daily.TimerData.Service.js",
                "Public/App/Daily/daily.Timer.Component.js",
                "Public/App/Daily/Configuration/daily.Configuration.Service.js",
                "Public/App/Daily/Configuration/daily.Configuration.Component.js",
                "Public/App/Daily/daily.WorkItemChange.Service.js",
                "Public/App/Daily/daily.DateTransformation.Service.js"
            ).ToArray();
            // No orderer is set here, so the default orderer of System.Web.Optimization applies
            // rather than AsIsBundleOrderer.
            return CreateScriptBundle(javaScriptFiles);
        }
    }
}
