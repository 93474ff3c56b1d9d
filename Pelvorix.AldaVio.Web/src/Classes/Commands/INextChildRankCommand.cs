namespace Pelvorix.AldaVio.Web.Classes.Commands
{
    /// <summary>
    /// Gives the rank that a new child of a backlog item takes.
    /// </summary>
    public interface INextChildRankCommand
    {
        int Execute(int backlogId);
    }
}
