/*
 * Resolves an IProject by GUID, integer id or name, in some forms scoped to a team id. It can also
 * resolve a list of projects from project URI strings.
 */
using Pelvorix.AldaVio.Domain.Projects;
using System;
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Domain.Repositories
{
    public interface IProjectRepository
    {
        IProject GetProject(Guid projectGuid);

        IProject GetProject(int projectId);

        IProject GetProject(string name);

        IProject GetProject(string name, string teamId);

        IProject GetProject(Guid projectGuid, string teamId);

        List<IProject> GetProjects(IEnumerable<string> projectUris);
    }
}
