/*
 * Lists team members as plain strings and takes no arguments.
 */
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Domain.Repositories
{
    public interface IUserRepository
    {
        IEnumerable<string> FindTeamMembers();
    }
}
