/*
 * Turns a project name widget configuration into the widget's display view model.
 */
using Pelvorix.AldaVio.Core.Widget.ProjectName;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget
{
    public interface IProjectNameWidgetService
    {
        ProjectNameWidgetViewModel GetData(ProjectNameConfiguration widgetConfiguration);
    }
}
