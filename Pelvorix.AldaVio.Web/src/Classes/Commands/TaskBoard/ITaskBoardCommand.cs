using Pelvorix.AldaVio.Web.UI.Pages;

namespace Pelvorix.AldaVio.Web.Classes.Commands.TaskBoard
{
    /// <summary>
    /// A command that the task board page runs by its name; the result goes back to the page's script.
    /// </summary>
    public interface ITaskBoardCommand
    {
        string Execute(ITaskBoard taskBoard, string parameters);
    }
}
