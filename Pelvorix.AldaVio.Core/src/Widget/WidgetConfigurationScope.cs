/*
 * Whether a widget configuration is stored per person or per team.
 */
namespace Pelvorix.AldaVio.Core.Widget
{
    public enum WidgetConfigurationScope
    {
        Personal,
        Team
    }
}
