using Pelvorix.AldaVio.Core.Widget.FeatureStatus;
using System.Diagnostics.CodeAnalysis;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget
{
    /// <summary>
    /// Builds the editor model for the feature status widget. The refresh method reloads editor
    /// data after the configuration changes.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public interface IFeatureStatusEditorService
    {
        object GetEditorViewModel(FeatureStatusConfiguration featureStatusConfig);
        object RefreshWidgetEditorData(FeatureStatusConfiguration featureStatusConfig);
    }
}
