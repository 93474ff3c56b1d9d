using System.Collections.Generic;

namespace Pelvorix.AldaVio.Utils
{
    /// <summary>
    /// Tells which work item types a project's boards offer.
    /// </summary>
    public interface IFilters
    {
        List<string> AllowedWorkItemTypes(string projectName);
    }
}
