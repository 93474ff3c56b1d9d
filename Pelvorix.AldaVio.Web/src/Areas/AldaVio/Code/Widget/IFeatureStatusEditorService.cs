/*
 * Produces the feature status widget editor's view model and its refreshed editor data from a
 * configuration, both returned as object.
 */
using Pelvorix.AldaVio.Core.Widget.FeatureStatus;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget
{
    public interface IFeatureStatusEditorService
    {
        object GetEditorViewModel(FeatureStatusConfiguration featureStatusConfig);
        object RefreshWidgetEditorData(FeatureStatusConfiguration featureStatusConfig);
    }
}
