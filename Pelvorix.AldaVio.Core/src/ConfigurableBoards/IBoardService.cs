/*
 * Declares board operations that take the full configuration as arguments: listing cards,
 * optionally under a parent and for a team, and moving a work item into a column.
 */
namespace Pelvorix.AldaVio.Core.ConfigurableBoards
{
    using System;
    using System.Collections.Generic;
    using ConfigurableBoards.Model;
    using Pelvorix.AldaVio.Core.Configuration;
    using Tfs;
    public interface IBoardService
    {
        IEnumerable<BoardCard> GetCards(int? parentId, BoardConfiguration boardConfiguration, ProjectConfiguration projectConfig, Guid? teamId);

        void MoveToColumn(string projectName, BoardConfigurationColumn column, string state, IWorkItem workItem, Guid boardId, string boardColumnMappingField);
    }
}
