/*
 * Moves a work item card to another column of a configurable board and returns the refreshed card.
 * ChangeColumn finds the board from its id and the project configuration, loads the team members
 * and the work item, and asks the board to make the move. On success it reloads the item and maps
 * it to a card. If the move throws, it reloads the item, works out the column the item actually
 * sits in, and returns an error payload with that column and state.
 */
using System;
using System.Linq;
using System.Net;
using System.Web.Mvc;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Pelvorix.Licensing;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.ConfigurableBoards;
using Pelvorix.AldaVio.Core.ConfigurableBoards.Model;
using Pelvorix.AldaVio.Core.Tfs;
using Pelvorix.AldaVio.Domain;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers.api
{
    [RequireTeam]
    [OutputCache(CacheProfile = "NoCache")]
    [SupportedRouteArea(NavigationContextLevels.Project | NavigationContextLevels.Team)]
    public class BoardCardsController : ApiControllerBase
    {
        private readonly IWorkItemDao _workItemDao;
        private readonly ITeamDao _teamDao;
        private readonly IProjectConfigurationService _projectConfigurationService;
        private readonly IConfigurableBoardFactory _configurableBoardFactory;

        public BoardCardsController(IWorkItemDao workItemDao, IProjectConfigurationService projectConfigurationService, IConfigurableBoardFactory configurableBoardFactory, ITeamDao teamDao)
        {
            _workItemDao = workItemDao;
            _projectConfigurationService = projectConfigurationService;
            _configurableBoardFactory = configurableBoardFactory;
            _teamDao = teamDao;
        }

        public ActionResult ChangeColumn(string boardId, string columnId, string state, int workItemId, string project)
        {
            // A malformed boardId makes Guid.Parse throw here, before the try block, so it does
            // not produce the JSON error payload. A malformed columnId is parsed inside the try,
            // so it does produce that payload.
            var parsedBoardId = Guid.Parse(boardId);
            var projectConfiguration = _projectConfigurationService.GetProjectConfiguration(project);
            var configurableBoard = _configurableBoardFactory.Get(parsedBoardId, projectConfiguration);
            var teamMembers = _teamDao.GetTeam(CurrentTeamId).Members;
            var workItem = _workItemDao.Get(workItemId);
            BoardCard card;
            try
            {
                configurableBoard.MoveToColumn(project, Guid.Parse(columnId), state, workItem);
            }
            catch (Exception ex)
            {
                //Some business rules within TFS may prevent the item from moving the state
                workItem = _workItemDao.Get(workItemId);
                // The column is computed from the reloaded item through the board's mapping field,
                // not taken from the requested columnId, so the response reports where the item
                // really is after a rejected move.
                var currentColumnId = new ColumnMapper(configurableBoard.GetBoardConfiguration(), projectConfiguration.BoardColumnMappingField).Map(workItem);

                return Json(HttpStatusCode.InternalServerError, ex.Message, new { workItemId, columnId = currentColumnId, state = workItem.State });
            }

            // The item is loaded again so the card shows the fields as they are after the move,
            // not the snapshot taken before it.
            workItem = _workItemDao.Get(workItemId);
            card = TypeMapper.ToBoardCard(workItem, projectConfiguration, configurableBoard.GetBoardConfiguration(), teamMembers);
            return Json(new { workItemId, card });
        }
    }
}
