/*
 * Produces the work item status widget editor's view model and its refreshed editor data from its
 * configuration.
 */
using Pelvorix.AldaVio.Core.Widget.WorkItemStatus;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget
{
    public interface IWorkItemStatusEditorService
    {
        object GetEditorViewModel(WorkItemStatusConfiguration config);
        object RefreshWidgetEditorData(WorkItemStatusConfiguration config);
    }
}
