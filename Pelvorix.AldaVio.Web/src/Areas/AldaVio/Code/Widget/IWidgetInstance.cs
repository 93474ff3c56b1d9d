/*
 * Represents one widget: its data, view and editor names, editor view model, configuration, and
 * editor data refreshed from a configuration string.
 */
using Pelvorix.AldaVio.Core.Widget;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget
{
    public interface IWidgetInstance
    {
        object GetData();
        string ViewName { get; }

        string EditorName { get; }
        object GetEditorViewModel();
        object RefreshWidgetEditorData(string configuration);
        WidgetConfiguration GetConfiguration();
    }
}
