namespace Pelvorix.AldaVio.Web.Classes.Commands
{
    /// <summary>
    /// A command that the global commands page runs by its name, on any page.
    /// </summary>
    public interface IGlobalCommand
    {
        void Execute(string parameters);
    }
}
