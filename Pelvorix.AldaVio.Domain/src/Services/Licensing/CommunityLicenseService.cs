/*
 * Applies the community license rules, using values kept in the license registry of a request
 * context. The community license is bound to one project and team. ShouldActivateCommunityLicense
 * reports when the community feature is licensed but that binding is still incomplete, Activate
 * writes it, and ValidateActiveProjectAndTeam compares the current project and team with it. Two
 * further checks fail teams that contain groups and teams whose member count exceeds the licensed
 * user limit.
 */
namespace Pelvorix.AldaVio.Domain.Services.Licensing
{
    using Microsoft.TeamFoundation.Framework.Server;
    using Microsoft.TeamFoundation.Server.Core;
    using Pelvorix.Licensing.AldaVio4;
    using Pelvorix.AldaVio.Domain.Repositories;
    using System;
    using System.Linq;

    public class CommunityLicenseService
    {
        /// <summary>
        /// Feature ID of the community license, also used to read the user limit in
        /// ValidateTeamMembers.
        /// </summary>
        private const string CommunityFeatureId = "{7E51E210-6714-490E-B938-E892F849C735}";

        public bool ShouldActivateCommunityLicense(TeamFoundationRequestContext teamFoundationRequestContext, string featureId)
        {
            var licenseRegistry = new LicenseRegistry(teamFoundationRequestContext);
            var licenseFeature = licenseRegistry.ReadFeatureLicense(featureId);

            if (licenseFeature == null)
            {
                return false;
            }

            var project = licenseRegistry.ReadCommunityProject();
            var team = licenseRegistry.ReadCommunityTeam();

            // True only for the community feature while the stored project or the stored team is
            // empty; any other licensed feature gives false.
            return licenseFeature.Id == CommunityFeatureId && (string.IsNullOrEmpty(project) || string.IsNullOrEmpty(team));
        }

        public void Activate(TeamFoundationRequestContext teamFoundationRequestContext, string project, string team)
        {
            var licenseRegistry = new LicenseRegistry(teamFoundationRequestContext);
            licenseRegistry.WriteCommunityProject(project);
            licenseRegistry.WriteCommunityTeam(team);
        }
        
        public bool ValidateActiveProjectAndTeam(TeamFoundationRequestContext teamFoundationRequestContext, string activeProject, string activeTeam)
        {
            var licenseRegistry = new LicenseRegistry(teamFoundationRequestContext);
            var project = licenseRegistry.ReadCommunityProject();
            var team = licenseRegistry.ReadCommunityTeam();

            // Names are compared case-insensitively with the invariant culture; an unset stored
            // value never matches a non-null active name.
            return activeProject.Equals(project, StringComparison.InvariantCultureIgnoreCase) 
                && activeTeam.Equals(team, StringComparison.InvariantCultureIgnoreCase);
        }

        public bool ValidateGroupsInTeamMembers(TeamFoundationRequestContext teamFoundationRequestContext, TeamFoundationTeam team)
        {
            return !UserRepository.HasGroupsInTeamMembers(teamFoundationRequestContext, team);
        }

        public bool ValidateTeamMembers(TeamFoundationRequestContext teamFoundationRequestContext, TeamFoundationTeam team)
        {
            var licenseRegistry = new LicenseRegistry(teamFoundationRequestContext);
            var licenseFeature = licenseRegistry.ReadFeatureLicense(CommunityFeatureId);

            // A user limit of zero counts as unlimited and skips counting the team members.
            if (licenseFeature.Users == 0)
            {
                return true;
            } 

            var teamMembers = UserRepository.FindTeamMembers(teamFoundationRequestContext, team);

            int teamMembersCount = teamMembers.Count();
            // Example: a limit of 5 passes a team of 5 members and fails a team of 6.
            return teamMembersCount <= licenseFeature.Users;
        }
   }
}
