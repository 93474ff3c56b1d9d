/*
 * A work item type's name, field names, allowed states under a project configuration, and a map of
 * transition origin states.
 */
namespace Pelvorix.AldaVio.Core.Tfs
{
    using System.Collections.Generic;
    using Configuration;

    public interface IWorkItemTypeDefinition
    {
        string Name { get; }
        List<string> Fields { get; }
        IEnumerable<string> GetAllowedStates(ProjectConfiguration projectConfig);
        Dictionary<string, IList<string>> GetAllowedTransitionOriginStates();
    }
}
