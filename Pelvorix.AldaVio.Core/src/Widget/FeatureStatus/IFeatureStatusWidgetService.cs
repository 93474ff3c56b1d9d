/*
 * Builds the feature status widget's view model from its configuration.
 */
namespace Pelvorix.AldaVio.Core.Widget.FeatureStatus
{
    public interface IFeatureStatusWidgetService
    {
        FeatureStatusWidgetViewModel GetData(FeatureStatusConfiguration widgetConfiguration);
    }
}
