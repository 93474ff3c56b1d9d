/*
 * Holds the rules shared by AldaVio hubs: tab ordering from licensing, and per-request flags kept
 * in the controller's TempData. A feature tab's order is its fixed position in a table keyed by
 * feature id, plus a base of 100 when the feature validates or 200 when it does not. The About tab
 * sits at 301 when any feature validates and at 100 otherwise. SkipNavigationHubStatus combines
 * the TempData flags with the team and home-page checks that several tab callbacks make first.
 */
using System.Collections.Generic;
using System.Linq;
using Castle.Core;
using Microsoft.TeamFoundation.Client;
using Pelvorix.AldaVio.Domain.Services.Licensing;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Services;
using Pelvorix.AldaVio.Domain.Properties;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Microsoft.TeamFoundation.Server.WebAccess;
using System.Web.Mvc;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.NavigationHubFactories
{
    [Transient]
    public class NavigationHubService
    {
        private const int AboutTabRelativeOrder = 1;
        private const int EnabledFeatureBaseOrder = 100;
        private const int DisabledFeatureBaseOrder = 200;
        private const int StaticTabsBaseOrder = 300;

        private const string UtExtensionExistsParam = "extensionExists";
        private const string UtConnectionFailedParam = "utConnectionFailed";

        /// <summary>
        /// Keys must match the ids passed in exactly, braces and letter case included, because the
        /// dictionary uses the default ordinal comparer.
        /// </summary>
        private readonly Dictionary<string, int> _defaultFeatureOrder =
            new Dictionary<string, int>
            {
                { "{EE89CD2B-DC53-4EBD-B006-189045590244}", 1 },
                { "{3A7B4F08-E8B6-4484-AE52-596BD51EFA83}", 2 },
                { "{91409993-41D6-438F-AC01-54726BC4261A}", 3 },
                { "{56385B03-0CC0-4ABF-AF82-44E7A6F0A2EE}", 4 },
                { "{38A43B67-B475-4F6E-BAD7-361AC67104EB}", 5 },
                { "{1C558E5B-88D1-4042-B299-D01529A2A392}", 6 },
                { "{86EBDF28-D8DF-4EDE-928C-F23BFC0A8065}", 7 }
            };

        public int GetTabOrder(TfsWebContext tfsWebContext, string featureGuid)
        {
            ILicensingService licensing = ClientContainer.Instance.Resolve<ILicensingService>();
            int featureOrder = GetDefaultOrder(featureGuid);
            // For example, a feature at position 3 gets 103 when licensed and 203 when not, so
            // licensed feature tabs sort before unlicensed ones.
            if (licensing.Validate(featureGuid))
                return EnabledFeatureBaseOrder + featureOrder;
            return DisabledFeatureBaseOrder + featureOrder;
        }
        
        public int GetAboutTabOrder(TfsWebContext tfsWebContext)
        {
            ILicensingService licensing = ClientContainer.Instance.Resolve<ILicensingService>();
            // If no feature validates, About takes 100 and sorts ahead of every feature tab (201
            // to 207); otherwise 301 places it after Configuration at 300.
            if (FeatureConstants.Features.Any(licensing.Validate))
            {
                return StaticTabsBaseOrder + AboutTabRelativeOrder;
            }
            return EnabledFeatureBaseOrder;
        }

        /// <summary>
        ///     Returns the default order of the feature.
        /// </summary>
        private int GetDefaultOrder(string featureGuid)
        {
            return _defaultFeatureOrder[featureGuid];
        }

        private bool UtConnectionFailed(ControllerBase controller)
        {
            // An absent key counts as false; a present value is unboxed as bool.
            return controller.TempData.ContainsKey(UtConnectionFailedParam)
                && (bool)controller.TempData[UtConnectionFailedParam];
        }

        public bool UtExtensionExists(ControllerBase controller)
        {
            return controller.TempData.ContainsKey(UtExtensionExistsParam)
                && (bool)controller.TempData[UtExtensionExistsParam];
        }

        private bool InHomePage(TfsWebContext tfsWebContext)
        {
            // The controller name is compared case-sensitively with "home".
            return tfsWebContext.NavigationContext.CurrentController == "home";
        }

        public string GetHubGroupDisplayText(ControllerBase controller)
        {
            // Gives the hub group a blank two-space label instead of the AldaVio tab name when the
            // extension flag is set.
            return (UtExtensionExists(controller))
                       ? "  "
                       : Resources.AldaVioTab;
        }

        public bool SkipNavigationHubStatus(TfsWebContext tfsWebContext, ControllerBase controller)
        {
            if (tfsWebContext.Team == null) return true;
            if (UtConnectionFailed(controller)) return true;
            if (UtExtensionExists(controller) && InHomePage(tfsWebContext)) return true;
            return false;
        }

        public void CheckIfExtensionMenuExists(ControllerBase controller, TfsTeamProjectCollection tfsTeamProjectCollection)
        {
        }

        public void SetConnectionFailed(ControllerBase controller, bool connectionFailed)
        {
            controller.TempData[UtConnectionFailedParam] = connectionFailed;
        }
    }
}
