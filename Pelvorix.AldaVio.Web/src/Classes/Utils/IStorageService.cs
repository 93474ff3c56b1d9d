using Pelvorix.AldaVio.Domain.Projects;

namespace Pelvorix.AldaVio.Utils
{
    /// <summary>
    /// Gives the project that the user works on.
    /// </summary>
    public interface IStorageService
    {
        IProject GetCurrentProject();
    }
}
