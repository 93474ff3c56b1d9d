using Pelvorix.AldaVio.Web.UI.Pages;

namespace Pelvorix.AldaVio.Web.Classes.Commands.RecycleBin
{
    /// <summary>
    /// A command that the recycle bin page runs by its name.
    /// </summary>
    public interface IRecycleBinCommand
    {
        void Execute(IRecycleBin recycleBin, string parameters);
    }
}
