/*
 * Returns Personal only for the exact, case-sensitive name "my". Any other name, including null,
 * gives Team.
 */
using Pelvorix.AldaVio.Core.Widget;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Tfs;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code
{
    public static class ScopeHelper
    {
        public static WidgetConfigurationScope GetScope(string dashboardName)
        {
            return dashboardName == "my" 
                ? WidgetConfigurationScope.Personal : WidgetConfigurationScope.Team;
        }
    }
}
