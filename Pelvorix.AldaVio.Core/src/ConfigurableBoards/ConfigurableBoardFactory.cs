using System;
using Pelvorix.AldaVio.Core.ConfigurableBoards.Configuration;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.Tfs;

namespace Pelvorix.AldaVio.Core.ConfigurableBoards
{
    /// <summary>
    /// Builds the board that a board id stands for; the feature board is the only one so far.
    /// </summary>
    public class ConfigurableBoardFactory : IConfigurableBoardFactory
    {
        private readonly IBoardService _boardService;
        private readonly IBoardConfigurationRepository _boardConfigurationRepository;
        private readonly IWorkItemDefinitionService _workItemDefinitionService;

        public ConfigurableBoardFactory(IBoardService boardService, IBoardConfigurationRepository boardConfigurationRepository, IWorkItemDefinitionService workItemDefinitionService)
        {
            _boardService = boardService;
            _boardConfigurationRepository = boardConfigurationRepository;
            _workItemDefinitionService = workItemDefinitionService;
        }

        public IConfigurableBoard Get(Guid boardId, ProjectConfiguration projectConfiguration)
        {
            // Only the feature board id is known; every other id throws ArgumentException naming
            // the id.
            if (boardId == FeatureBoard.ProductManagementBoardIds.FeatureBoardId)
            {
                // Each call builds a new board; nothing is kept between calls.
                return new FeatureBoard.FeatureBoard(boardId, projectConfiguration, _boardService, _boardConfigurationRepository, _workItemDefinitionService);
            }

            throw new ArgumentException("No board has the id " + boardId, nameof(boardId));
        }
    }
}
