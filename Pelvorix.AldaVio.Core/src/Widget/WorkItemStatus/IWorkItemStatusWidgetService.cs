/*
 * Builds the work item status widget's view model from its configuration.
 */
namespace Pelvorix.AldaVio.Core.Widget.WorkItemStatus
{
    public interface IWorkItemStatusWidgetService
    {
        WorkItemStatusWidgetViewModel GetData(WorkItemStatusConfiguration widgetConfiguration);
    }
}
