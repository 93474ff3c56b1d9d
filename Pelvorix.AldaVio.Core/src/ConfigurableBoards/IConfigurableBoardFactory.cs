/*
 * Builds a board instance for a board Guid within a given project configuration.
 */
namespace Pelvorix.AldaVio.Core.ConfigurableBoards
{
    using System;
    using Pelvorix.AldaVio.Core.Configuration;

    public interface IConfigurableBoardFactory
    {
        IConfigurableBoard Get(Guid boardId, ProjectConfiguration projectConfiguration);
    }
}
