using Pelvorix.AldaVio.Core.Widget.WorkItemStatus;
using System.Diagnostics.CodeAnalysis;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget
{
    /// <summary>
    /// Builds the editor model for the work item status widget and refreshes it when the
    /// configuration changes.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public interface IWorkItemStatusEditorService
    {
        object GetEditorViewModel(WorkItemStatusConfiguration config);
        object RefreshWidgetEditorData(WorkItemStatusConfiguration config);
    }
}
