/*
 * Stores widget-position strings per dashboard name and hands out settings for each widget by
 * widget id.
 */
namespace Pelvorix.AldaVio.Domain.Models.Context
{
	public interface IDashboardSettings
	{
		void SetWidgetPositions(string dashboardName, string value);
		
		string GetWidgetPositions(string dashboardName);

		IDashboardWidgetSettings GetWidgetSettings(string widgetId);
	}
}
