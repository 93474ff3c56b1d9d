using Pelvorix.AldaVio.Web.UI.Pages;

namespace Pelvorix.AldaVio.Web.Classes.Commands.EstimationZone
{
    /// <summary>
    /// A command that the estimation zone page runs by its name.
    /// </summary>
    public interface IEstimationZoneCommand
    {
        string Execute(IEstimationZone estimationZone, string parameters);
    }
}
