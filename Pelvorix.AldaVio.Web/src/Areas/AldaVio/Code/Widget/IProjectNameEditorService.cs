/*
 * Maps a project name widget configuration to that widget's editor view model.
 */
using Pelvorix.AldaVio.Core.Widget.ProjectName;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget
{
    public interface IProjectNameEditorService
    {
        ProjectNameEditorViewModel GetEditorViewModel(ProjectNameConfiguration widgetConfig);
    }
}
