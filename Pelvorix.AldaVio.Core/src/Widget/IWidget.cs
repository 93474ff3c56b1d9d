/*
 * A widget type with editor and view names; each operation takes its configuration as a string,
 * and GetConfiguration turns one into a WidgetConfiguration.
 */
namespace Pelvorix.AldaVio.Core.Widget
{
    public interface IWidget
    {
        string WidgetType { get; }
        string EditorName { get; }
        string ViewName { get; }

        object GetEditorViewModel(string configuration);
        object GetData(string configuration);
        object RefreshWidgetEditorData(string configuration);

        WidgetConfiguration GetConfiguration(string configuration);
    }
}
