/*
 * Shortens long iteration names for chart labels.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard
{
    public class DashboardHelper
    {
        public static string TruncateLabel(string iterationName)
        {
            var lenght = iterationName.Length;

            // Names over 12 characters become the first six, "...", and the last four: "Iteration
            // Alpha Nine" gives "Iterat...Nine".
            if (lenght > 12)
            {
                var firstResult = iterationName.Substring(0, 6);
                var lastResult = iterationName.Substring(lenght - 4, 4);
                return $"{firstResult}...{lastResult}";
            }

            return iterationName;
        }
    }
}
