/*
 * Defines the "productmanagement" bundles. The stylesheet bundle adds the datepicker and print
 * styles, the minified main stylesheet when debugging is off, and the dialog theme. The script
 * bundle lists the product-management application and the shared scripts it uses, running from
 * third-party components through shared services and directives, feature modules and app.js to the
 * board scripts and finally routes.js. Core jQuery and angular files are not in this list;
 * ProductManagementBowerBundle's list holds them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Optimization;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Bundles
{
    public class ProductManagementBundle : BundleBase
    {
        /// <summary>
        /// The name gives the URLs "~/Areas/AldaVio/Content/styles/productmanagement_bundle" and
        /// "~/bundles/productmanagement".
        /// </summary>
        protected override string BundleName
        {
            get { return "productmanagement"; }
        }

        /// <summary>
        /// This method reads HttpContext.Current, so it has to be called inside an HTTP request;
        /// outside one that property is null and the access throws. With debugging off, the order
        /// is jquery-ui.datepicker.css, productmanagementPrint.css, style.min.css, then the dialog
        /// theme. With debugging on, style.min.css is left out and three files remain.
        /// </summary>
        public override Bundle CreateStyleBundle()
        {
            var styles = new List<string>();
            // These two stylesheets are added in both debug and non-debug mode, ahead of
            // everything else.
            styles.AddRange(PrependStylesheetPath("jquery-ui.datepicker.css", "productmanagementPrint.css"));

            // Add minified primary stylesheet if not in debug
            if (HttpContext.Current.IsDebuggingEnabled == false)
            {
                styles.AddRange(PrependStylesheetPath("style.min.css"));
            }

            // Add TFS 2017 theme
            styles.AddRange(PrependStylesheetPath("dialog-tfs2017.css"));

            // Every entry is already a full app-relative path from PrependStylesheetPath, so the
            // base builder only sets the bundle URL and includes them.
            return CreateStyleBundle(styles.ToArray());
        }

        /// <summary>
        /// The list is one literal in which blank lines separate groups of related files. Its order
        /// is the order the scripts are meant to load, so insert new files at the point that
        /// matches their dependencies rather than at the end.
        /// </summary>
        public override Bundle CreateScriptBundle()
        {
            // PNG.js, zlib.js, Deflate.js, FileSaver.js and the two Gantt library files come
            // before any application code, and namespace.js and lists.js open the App files.
            // Within ProductManagement, modules.js precedes its services and filters.
            // filter-rules.js and filter.js precede the filter view models and views, and
            // filter-factory.js follows them. Wherever a folder has its own module.js or
            // modules.js, it is listed ahead of the files directly in that folder. This holds for
            // Shared/directives, Shared/http, Shared/boards, roadmap, feature-roadmap,
            // initiative-list, feature-list, components, initiative-roadmap and feature-board.
            var javaScriptFiles = PrependPath(
                "Content/Scripts/Common/platform-tfs2015u2.js",
                "Public/components/PNG.js",
                "Public/components/zlib.js",
                "Public/components/Deflate.js",
                "Public/components/FileSaver/FileSaver.js",
                "Public/components/dhtmlxGantt_v4.1.0/codebase/dhtmlxgantt.js",
                "Public/components/dhtmlxGantt_v4.1.0/codebase/ext/dhtmlxgantt_smart_rendering.js",
                "Content/Scripts/Common/WebPageInitialization-tfs2017u1.js",
                "Public/App/Shared/namespace.js",
                "Public/App/Shared/lists.js",
                "Public/App/Shared/services/delayindicator.js",
                "Public/App/Shared/services/treedropdown.js",
                "Public/App/Shared/services/modal.js",
                "Public/App/Shared/services/notification.js",
                "Public/App/Shared/directives/module.js",
                "Public/App/Shared/directives/qtip.js",
                "Public/App/Shared/directives/inlineedit.js",
                "Public/App/Shared/directives/enterevent.js",
                "Public/App/Shared/directives/delayindicator.js",
                "Public/App/Shared/directives/multiselect.js",
                "Public/App/Shared/directives/filter-multiselect.js",
                "Public/App/Shared/directives/filter-dropdown.js",
                "Public/App/Shared/directives/filter-dropdown-all-epic.js",
                "Public/App/Shared/directives/card-highlight-directive.js",
                "Public/App/Shared/directives/card-tags-directive.js",
                "Public/App/Shared/directives/card-additional-fields-directive.js",
                "Public/App/Shared/directives/infinitescroll.js",
                "Public/App/ProductManagement/modules.js",
                "Public/App/ProductManagement/services/tfspath.js",
                "Public/App/ProductManagement/components/filters/filter-rules.js",
                "Public/App/ProductManagement/components/filters/filter.js",
                "Public/App/ProductManagement/components/filters/viewModels/area-selector-view-model.js",
                "Public/App/ProductManagement/components/filters/viewModels/hide-done-view-model.js",
                "Public/App/ProductManagement/components/filters/viewModels/hide-items-without-dates-view-model.js",
                "Public/App/ProductManagement/components/filters/viewModels/iteration-selector-view-model.js",
                "Public/App/ProductManagement/components/filters/viewModels/state-selector-view-model.js",
                "Public/App/ProductManagement/components/filters/views/feature-filter.js",
                "Public/App/ProductManagement/components/filters/views/initiative-filter.js",
                "Public/App/ProductManagement/components/filters/views/child-filter.js",
                "Public/App/ProductManagement/components/filters/filter-factory.js",
                "Public/App/ProductManagement/services/product-management-settings-service.js",
                "Public/App/ProductManagement/services/product-management-states-provider.js",
                "Public/App/ProductManagement/services/filter-service.js",
                "Public/App/Shared/color-translator.js",

                "Public/App/ProductManagement/components/roadmap/module.js",
                "Public/App/ProductManagement/components/roadmap/gantt-scaler.js",
                "Public/App/ProductManagement/components/roadmap/task-update-service.js",
                "Public/App/ProductManagement/components/roadmap/work-item-to-task-mapper-service.js",

                "Public/App/ProductManagement/services/initiativeService.js",
                "Public/App/ProductManagement/services/initiative-stats-calculator.js",
                "Public/App/ProductManagement/services/api.js",
                "Public/App/ProductManagement/services/featurestats.js",
                "Public/App/ProductManagement/services/rankingservice.js",
                "Public/App/ProductManagement/services/feature.js",
                "Public/App/ProductManagement/services/workitemfactory.js",

                "Content/Scripts/Plugins/MicrosoftAjax-4.0.0.0.js",
                "Public/App/Shared/services/tfsworkitemdialog-2017u1.js",
                "Public/App/Shared/http/module.js",
                "Public/App/Shared/http/httperrorinterceptor.js",
                "Public/App/Shared/http/httpdateconverter.js",


                "Public/App/ProductManagement/feature-roadmap/module.js",
                "Public/App/ProductManagement/feature-roadmap/feature-to-gantt-data-service.js",
                "Public/App/ProductManagement/feature-roadmap/utRoadmap.js",
                "Public/App/ProductManagement/feature-roadmap/feature-roadmap-controller.js",

                "Public/App/ProductManagement/roadmap-not-configured-controller.js",

                "Public/App/ProductManagement/board-not-configured-controller.js",

                "Public/App/ProductManagement/initiative-list/module.js",
                "Public/App/ProductManagement/initiative-list/initiative-list-controller.js",

                "Public/App/ProductManagement/feature-list/module.js",
                "Public/App/ProductManagement/feature-list/Localization/productM.Localization.FR.js",
                "Public/App/ProductManagement/feature-list/Localization/productM.Localization.EN.js",
                "Public/App/ProductManagement/feature-list/featuresdirective.js",
                "Public/App/ProductManagement/feature-list/featuredirective.js",
                "Public/App/ProductManagement/feature-list/childrendirective.js",
                "Public/App/ProductManagement/feature-list/childdirective.js",
                "Public/App/ProductManagement/feature-list/feature-list-controller.js",
                "Public/App/ProductManagement/feature-list/featureassignationdialog.js",
                "Public/App/ProductManagement/feature-list/productManagement.Field.Component.js",

                "Public/App/ProductManagement/components/module.js",

                "Public/App/ProductManagement/components/date-range-editor-controller.js",
                "Public/App/ProductManagement/components/roadmap/roadmap-data.js",
                "Public/App/ProductManagement/components/roadmap/roadmap-directive.js",
                "Public/App/ProductManagement/components/roadmap/exportable-directive.js",
                "Public/App/ProductManagement/components/navigation-filter-directive.js",

                "Public/App/ProductManagement/initiative-roadmap/module.js",
                "Public/App/ProductManagement/initiative-roadmap/initiative-to-gantt-data-service.js",
                "Public/App/ProductManagement/initiative-roadmap/initiative-roadmap-controller.js",
                "Public/App/ProductManagement/initiative-roadmap/initiative-roadmap-service.js",

                "Public/App/ProductManagement/app.js",

                "Public/App/Shared/boards/components/ut-draggable.js",
                "Public/App/Shared/boards/components/ut-feature-filters.js",
                "Public/App/Shared/boards/components/ut-feature-statistics.js",
                "Public/App/Shared/boards/module.js",
                "Public/App/Shared/boards/board-state-selector-service.js",
                "Public/App/Shared/boards/board-draggable-click-directive.js",
                "Public/App/Shared/boards/board-sticky-column-header-directive.js",
                "Public/App/Shared/boards/board-transition-rule-service.js",
                "Public/App/Shared/boards/board-setting-service.js",
                "Public/App/Shared/boards/board-collapsable-directive.js",
                "Public/App/Shared/boards/board-draggable-directive.js",
                "Public/App/ProductManagement/feature-board/module.js",
                "Public/App/ProductManagement/feature-board/feature-board-controller.js",
                "Public/App/ProductManagement/feature-board/feature-board-api-service.js",
                "Public/App/Shared/boards/board-grouping-viewbuilder-service.js",
                "Public/App/Shared/boards/board-grouping-service.js",
                "Public/App/ProductManagement/routes.js"
            ).ToArray();
            // app.js comes after the feature modules it can draw on, the board-grouping services
            // follow the feature-board files, and routes.js is last. No orderer is set, so the
            // default orderer of System.Web.Optimization applies rather than AsIsBundleOrderer.
            return CreateScriptBundle(javaScriptFiles);
        }
    }
}
