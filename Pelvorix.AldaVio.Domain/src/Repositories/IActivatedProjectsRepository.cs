/*
 * Declares a contract for saving and loading a whole ProjectActivation, with each call given a TFS
 * request context.
 */
#region
using Microsoft.TeamFoundation.Framework.Server;
using Pelvorix.AldaVio.Domain.Models;
#endregion

namespace Pelvorix.AldaVio.Domain.Repositories
{
    public interface IActivatedProjectsRepository
    {
        void SetAll(ProjectActivation projectActivation, TeamFoundationRequestContext tfsRequestContext);
        ProjectActivation GetAll(TeamFoundationRequestContext tfsRequestContext);
    }
}
