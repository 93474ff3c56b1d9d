using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Domain.Properties;

namespace Pelvorix.AldaVio.Domain.Services.Licensing
{
    /// <summary>
    /// The licensing feature ids with their page names, display names and bundles. The ids of the
    /// licensing assembly are inherited, so they read the same through this class.
    /// </summary>
    public class FeatureConstants : Pelvorix.Licensing.AldaVio4.FeatureConstants
    {
        public const string CustomizeBoards = FastTrack;

        public const string Standup = "{56385B03-0CC0-4ABF-AF82-44E7A6F0A2EE}";

        /// <summary>
        /// The product management page is licensed as the analytics feature.
        /// </summary>
        public const string Analytics = ProductManagement;

        /// <summary>
        /// Page (action) name of each single feature, as the licence and activation pages name
        /// their actions.
        /// </summary>
        private static readonly Dictionary<string, string> FeaturePages = new Dictionary<string, string>
        {
            { ProductBacklog, "ProductBacklog" },
            { SprintBacklog, "SprintBacklog" },
            { FastTrack, "CustomBoards" },
            { EstimationBoard, "EstimationBoard" },
            { Dashboard, "Dashboard" },
            { ProductManagement, "ProductManagement" },
            { Standup, "Daily" }
        };

        /// <summary>
        /// Builds a new list on every call, the enterprise bundle first.
        /// </summary>
        public static List<string> Bundles
        {
            get { return new List<string> { BundleEnterprise, BundleCommunity }; }
        }

        /// <summary>
        /// Display name of a feature or bundle; an unknown id is returned as it is.
        /// </summary>
        public static string GetFeatureName(string featureId)
        {
            switch (featureId)
            {
                case ProductBacklog:
                    return Resources.PlanningBoard;
                case SprintBacklog:
                    return Resources.TaskBoard;
                case FastTrack:
                    return Resources.FastTrack;
                case EstimationBoard:
                    return Resources.EstimationBoard;
                case Dashboard:
                    return Resources.Dashboard;
                case ProductManagement:
                    return Resources.ProductManagement;
                case Standup:
                    return Resources.Daily;
                case BundleEnterprise:
                    return Resources.Enterprise;
                case BundleCommunity:
                    return Resources.CommunityEdition;
                default:
                    return featureId;
            }
        }

        /// <summary>
        /// Page name of a feature, e.g. "CustomBoards" for the fast track id; null for an id
        /// without a page.
        /// </summary>
        public static string GetFeatureConstant(string featureId)
        {
            string page;
            return FeaturePages.TryGetValue(featureId, out page) ? page : null;
        }

        /// <summary>
        /// Inverse of GetFeatureConstant; null for an unknown page name.
        /// </summary>
        public static string GetFeatureId(string featureConstant)
        {
            return FeaturePages.Where(p => p.Value == featureConstant).Select(p => p.Key).FirstOrDefault();
        }

        public static bool IsBundle(string featureId)
        {
            return Bundles.Contains(featureId);
        }

        /// <summary>
        /// Every bundle covers every single feature.
        /// </summary>
        public static bool IsAllowedByBundle(string featureId, string bundleId)
        {
            return IsBundle(bundleId) && FeaturePages.ContainsKey(featureId);
        }

        /// <summary>
        /// Features whose seats are not counted when a bundle licenses them: the dashboard, which
        /// is shared with stakeholders.
        /// </summary>
        public static bool AllowsUnlimitedUsers(string featureId)
        {
            return featureId == Dashboard;
        }
    }
}
