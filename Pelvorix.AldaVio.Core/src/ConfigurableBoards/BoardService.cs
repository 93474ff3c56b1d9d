using System;
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Core.Common;
using Pelvorix.AldaVio.Core.ConfigurableBoards.Model;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.Tfs;
using Pelvorix.AldaVio.Domain.Exceptions;

namespace Pelvorix.AldaVio.Core.ConfigurableBoards
{
    /// <summary>
    /// Loads the cards of a board and moves cards between its columns.
    /// </summary>
    public class BoardService : IBoardService
    {
        private readonly IWorkItemQueryService _queryService;
        private readonly IWorkItemDao _workItemDao;
        private readonly IProjectDao _projectDao;
        private readonly ITeamDao _teamDao;
        private readonly IBoardTransitionValidator _transitionValidator;

        public BoardService(IWorkItemQueryService queryService, IWorkItemDao workItemDao, IProjectDao projectDao, ITeamDao teamDao, IBoardTransitionValidator transitionValidator)
        {
            _queryService = queryService;
            _workItemDao = workItemDao;
            _projectDao = projectDao;
            _teamDao = teamDao;
            _transitionValidator = transitionValidator;
        }

        /// <summary>
        /// Items of the board's card types in the team's areas and iterations, in rank order: the
        /// children of parentId when one is given, else all of them. Without a team nothing is
        /// restricted.
        /// </summary>
        public IEnumerable<BoardCard> GetCards(int? parentId, BoardConfiguration boardConfiguration, ProjectConfiguration projectConfig, Guid? teamId)
        {
            var project = _projectDao.GetProject(projectConfig.ProjectName);
            var teamRestrictions = _projectDao.GetTeamRestrictions(project.Name, teamId);
            var cardTypes = boardConfiguration.Cards.Select(x => x.CardType).ToList();
            var teamMembers = teamId.HasValue ? _teamDao.GetTeam(teamId.Value).Members.ToList() : new List<TeamMember>();

            var workItems = parentId.HasValue
                ? _queryService.GetWorkItems(GeneralQueryBuilder.BuildChildWorkItemQuery(parentId.Value, projectConfig, teamRestrictions, cardTypes))
                : _queryService.GetWorkItems(GeneralQueryBuilder.BuildAllWorkItemQuery(projectConfig, teamRestrictions, cardTypes));

            return workItems
                .TrySelect(x => TypeMapper.ToBoardCard(x, projectConfig, boardConfiguration, teamMembers))
                .OrderBy(x => x.BacklogPriority)
                .ToList();
        }

        /// <summary>
        /// Sets the new state, and the column id in the mapping field when the item has that
        /// field, so that columns sharing a state keep their cards apart. A refused change throws
        /// with the server's message.
        /// </summary>
        public void MoveToColumn(string projectName, BoardConfigurationColumn column, string state, IWorkItem workItem, Guid boardId, string boardColumnMappingField)
        {
            _transitionValidator.ValidateTransition(projectName, column, state, workItem.State, workItem.Type);

            var change = new ChangeWorkItemCommand(workItem.Id).Set("System.State", state);
            if (!string.IsNullOrWhiteSpace(boardColumnMappingField) && workItem.HasField(boardColumnMappingField))
                change.Set(boardColumnMappingField, column.Id.ToString());

            var errors = _workItemDao.ApplyChanges(change).ToList();
            if (errors.Any())
                throw new AldaVioException(string.Join(" ", errors.Select(x => x.Message)));
        }
    }
}
