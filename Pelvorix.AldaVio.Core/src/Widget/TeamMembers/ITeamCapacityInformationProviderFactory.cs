/*
 * Creates a capacity provider for one project, team and iteration.
 */
namespace Pelvorix.AldaVio.Core.Widget.TeamMembers
{
    using System;
    public interface ITeamCapacityInformationProviderFactory
    {
        ITeamCapacityInformationProvider Create(string projectName, Guid projectId, Guid teamId, Guid iterationId);
    }
}
