/*
 * Builds TFS 2013 team capacity providers on request, creating a new provider per call from the
 * team and iteration ids together with the injected service provider and team DAO; the factory
 * keeps no other state.
 */
using Pelvorix.AldaVio.Core.Tfs;
using Pelvorix.AldaVio.Core.Widget.TeamMembers;
using System;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Services
{
    public class Tfs2013TeamCapacityInformationProviderFactory : ITeamCapacityInformationProviderFactory
    {
        private readonly ITfsServiceProvider _storeProvider;
        private readonly ITeamDao _teamDao;

        public Tfs2013TeamCapacityInformationProviderFactory(ITfsServiceProvider storeProvider, ITeamDao teamDao)
        {
            _storeProvider = storeProvider;
            _teamDao = teamDao;
        }

        public ITeamCapacityInformationProvider Create(string projectName, Guid projectId, Guid teamId, Guid iterationId)
        {
            return new Tfs2013TeamCapacityInformationProvider(teamId, _storeProvider, iterationId, _teamDao);
        }
    }
}
