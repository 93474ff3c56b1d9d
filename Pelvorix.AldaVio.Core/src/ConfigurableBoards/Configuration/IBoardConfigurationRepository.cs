/*
 * Loads and stores board configurations per project Guid; Get picks a board by its Guid and can
 * narrow it to the given card types.
 */
namespace Pelvorix.AldaVio.Core.ConfigurableBoards.Configuration
{
    using System;
    using System.Collections.Generic;
    using ConfigurableBoards.Model;

    public interface IBoardConfigurationRepository
    {
        BoardConfiguration Get(Guid projectGuid, Guid boardId, IEnumerable<string> restrictToCardTypes);
        void Save(Guid projectGuid, BoardConfiguration boardConfiguration);
    }
}
