/*
 * Represents one board whose configuration comes from the instance rather than from arguments:
 * cards, moves by column Guid, per-column transitions, the stored and editable configuration,
 * saving and validation.
 */
namespace Pelvorix.AldaVio.Core.ConfigurableBoards
{
    using System;
    using System.Collections.Generic;
    using ConfigurableBoards.Model;
    using ProductBacklog.Templates;
    using ProductManagement.Configuration;
    using Tfs;

    public interface IConfigurableBoard
    {
        IEnumerable<BoardCard> GetCards(int? parentId, Guid? teamId);
        void MoveToColumn(string projectName, Guid columnId, string state, IWorkItem workItem);

        /// <summary>
        /// Keyed by the same column Guid that MoveToColumn takes.
        /// </summary>
        IDictionary<Guid, WorkItemTypeStateTransitionsList> GetColumnTransitions();

        BoardConfiguration GetBoardConfiguration();

        BoardConfigurationEditModel GetBoardConfigurationEditModel();

        SaveResult Save(BoardConfiguration boardConfiguration);

        ValidationResult Validate();
    }
}
