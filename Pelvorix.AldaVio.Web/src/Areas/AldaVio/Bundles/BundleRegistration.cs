/*
 * Keeps one fixed list of page bundle definitions and adds their bundles to an ASP.NET
 * BundleCollection. Register makes two passes over the list, first every style bundle and then
 * every script bundle, and skips any definition that returns null for that kind. The configuration
 * page's definition, ConfigurationBundle, is declared in this file as well.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Optimization;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Bundles
{
    public static class BundleRegistration
    {
        /// <summary>
        /// The static initializer builds this list once, the first time the class is used. A new
        /// page bundle must implement IBundle and be added here before it is registered. The list
        /// order sets the order of the Add calls within each pass.
        /// </summary>
        static readonly List<IBundle> Bundles = new List<IBundle>
        {
            new AboutBundle(),
            new ActivateCommunityLicenseBundle(),
            new AdminBundle(),
            new ProjectAdminBundle(),
            new ConfigurationBundle(),
            new DashboardBundle(),
            new EstimationBoardBundle(),
            new InvalidLicenseBundle(),
            new ProductBacklogBundle(),
            new CustomBoardBundle(),
            new SprintBacklogBundle(),
            new ProductManagementBundle(),
            new ProductManagementBowerBundle(),
            new DailyBowerBundle(),
            new DailyBundle()
        };

        public static void Register(BundleCollection bundleCollection)
        {
            RegisterStyleBundles(bundleCollection);
            RegisterScriptBundles(bundleCollection);
        }

        private static void RegisterStyleBundles(BundleCollection bundleCollection)
        {
            // Select is lazy, so each CreateStyleBundle call runs inside the foreach. A null
            // result, such as the one from ActivateCommunityLicenseBundle, is dropped before it
            // reaches Add.
            var bundles = Bundles.Select(b => b.CreateStyleBundle()).Where(b => b != null);
            foreach (var bundle in bundles) bundleCollection.Add(bundle);
        }

        private static void RegisterScriptBundles(BundleCollection bundleCollection)
        {
            var bundles = Bundles.Select(b => b.CreateScriptBundle()).Where(b => b != null);
            foreach (var bundle in bundles) bundleCollection.Add(bundle);
        }
    }

    /// <summary>
    /// The configuration files needed for the configuration page. Currently the <see cref="JQueryBasedBundle"/> is used to build the style and script bundles.
    /// </summary>
    public class ConfigurationBundle : JQueryBasedBundle
    {
        protected override string BundleName => "configuration";

        public override Bundle CreateStyleBundle()
        {
            var paths = BundleBase.PrependStylesheetPath("bootstrap.dropdown.css", "bootstrap.gridsystem.css", "24gridsystem.css", "Configuration.css").ToArray();
            return base.CreateStyleBundle().Include(paths);
        }

        public override Bundle CreateScriptBundle()
        {
            // Plugin paths come first, then the license request script, the configuration scripts
            // and the shared iteration details script.
            var paths = BundleBase.PrependScriptPath("Plugins/jquery.numeric.js", "Plugins/jquery.jeditable.minified.js",
                "Plugins/jquery.numeric.js", "Plugins/bootstrap.dropdown.js", "Common/LicenseRequest.js", "Configuration/Configuration.js",
                "Configuration/IterationsBudgets.js", "Configuration/FastTrack.js", "Configuration/ProductManagementConfiguration.js", "Configuration/Settings.js",
                "Shared/IterationDetails.js").ToArray();

            return base.CreateScriptBundle().Include(paths);
        }
    }
}
