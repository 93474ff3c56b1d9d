/*
 * Reads the members of a team through the team service of the current request context: the
 * instance methods use the team of the web context, while the static overloads take an explicit
 * context and team. Both pairs run the same expanded membership query. FindTeamMembers drops
 * container identities and returns display names, and HasGroupsInTeamMembers reports whether any
 * container identity is present. The instance methods read the provider's contexts on each call.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.Framework.Common;
using Microsoft.TeamFoundation.Framework.Server;
using Microsoft.TeamFoundation.Server.Core;
using Pelvorix.AldaVio.Domain.Models.Context;

namespace Pelvorix.AldaVio.Domain.Repositories
{
    using Castle.Core;

    /// <summary>
    /// As a singleton it keeps no per-request data itself; request and web contexts are fetched
    /// from the provider at the moment each method runs.
    /// </summary>
    [Singleton]
    public class UserRepository : IUserRepository
    {
        private readonly IContextProvider contextProvider;

        public UserRepository(IContextProvider contextProvider)
        {
            this.contextProvider = contextProvider;
        }

        public IEnumerable<string> FindTeamMembers()
        {
            var context = contextProvider.RequestContext;
            // ReadTeamMembers runs now, but the Where and Select are deferred, so filtering
            // happens when the caller enumerates the result.
            return context
                .GetService<TeamFoundationTeamService>()
                .ReadTeamMembers(context, Team(), MembershipQuery.Expanded, ReadIdentityOptions.None)
                .Where(identity => !identity.IsContainer)
                .Select(identity => identity.DisplayName);
        }

        public bool HasGroupsInTeamMembers()
        {
            var context = contextProvider.RequestContext;

            // Any stops at the first container identity; an empty membership gives false.
            return context.GetService<TeamFoundationTeamService>()
                .ReadTeamMembers(context, Team(), MembershipQuery.Expanded, ReadIdentityOptions.None)
                .Any(i => i.IsContainer);
        }

        /// <summary>
        /// The individual members of the given team, for callers that have a request context but
        /// no web context.
        /// </summary>
        public static IEnumerable<string> FindTeamMembers(IVssRequestContext context, TeamFoundationTeam team)
        {
            return context
                .GetService<TeamFoundationTeamService>()
                .ReadTeamMembers(context, team, MembershipQuery.Expanded, ReadIdentityOptions.None)
                .Where(identity => !identity.IsContainer)
                .Select(identity => identity.DisplayName);
        }

        public static bool HasGroupsInTeamMembers(IVssRequestContext context, TeamFoundationTeam team)
        {
            return context.GetService<TeamFoundationTeamService>()
                .ReadTeamMembers(context, team, MembershipQuery.Expanded, ReadIdentityOptions.None)
                .Any(i => i.IsContainer);
        }

        private TeamFoundationTeam Team()
        {
            // Needs a web context with a team, which the static overloads avoid by taking the team
            // as a parameter.
            return contextProvider.WebContext.Team;
        }
    }
}
