using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Pelvorix.AldaVio.Core.ConfigurableBoards.Configuration;
using Pelvorix.AldaVio.Core.ConfigurableBoards.Model;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.FeatureBoard.Configuration;
using Pelvorix.AldaVio.Core.ProductBacklog.Templates;
using Pelvorix.AldaVio.Core.ProductManagement.Configuration;
using Pelvorix.AldaVio.Core.Tfs;
using Pelvorix.AldaVio.Domain.Exceptions;
using Pelvorix.AldaVio.Domain.Properties;

namespace Pelvorix.AldaVio.Core.ConfigurableBoards
{
    /// <summary>
    /// A board showing cards of the given work item types, laid out by its stored configuration.
    /// Subclasses trim the configuration through the clean-up hooks, which run after every read
    /// and before every save.
    /// </summary>
    public class ConfigurableBoard : IConfigurableBoard
    {
        /// <summary>
        /// Width of the columns of the default layout.
        /// </summary>
        private const int DefaultColumnWidth = 200;

        private readonly Guid _boardId;
        private readonly IBoardService _boardService;
        private readonly IBoardConfigurationRepository _boardConfigurationRepository;
        private readonly IWorkItemDefinitionService _workItemDefinitionService;
        private readonly List<string> _cardTypes;

        public ConfigurableBoard(Guid boardId, ProjectConfiguration projectConfiguration, IBoardService boardService,
            IBoardConfigurationRepository boardConfigurationRepository, IWorkItemDefinitionService workItemDefinitionService,
            IEnumerable<string> cardTypes)
        {
            _boardId = boardId;
            ProjectConfiguration = projectConfiguration;
            _boardService = boardService;
            _boardConfigurationRepository = boardConfigurationRepository;
            _workItemDefinitionService = workItemDefinitionService;
            _cardTypes = cardTypes.ToList();
        }

        protected ProjectConfiguration ProjectConfiguration { get; private set; }

        public IEnumerable<BoardCard> GetCards(int? parentId, Guid? teamId)
        {
            return _boardService.GetCards(parentId, GetBoardConfiguration(), ProjectConfiguration, teamId);
        }

        public void MoveToColumn(string projectName, Guid columnId, string state, IWorkItem workItem)
        {
            var column = GetBoardConfiguration().Columns.FirstOrDefault(x => x.Id == columnId);
            if (column == null)
                throw new AldaVioException(string.Format(Resources.BoardConfigurationColumnNotFound, columnId));

            _boardService.MoveToColumn(projectName, column, state, workItem, _boardId, ProjectConfiguration.BoardColumnMappingField);
        }

        /// <summary>
        /// A card may enter a column from any state its type allows a transition from into one of
        /// the column's states, and from those states themselves.
        /// </summary>
        public IDictionary<Guid, WorkItemTypeStateTransitionsList> GetColumnTransitions()
        {
            var result = new Dictionary<Guid, WorkItemTypeStateTransitionsList>();
            var originStatesByType = new Dictionary<string, Dictionary<string, IList<string>>>();
            foreach (var column in GetBoardConfiguration().Columns)
            {
                var transitions = new WorkItemTypeStateTransitionsList();
                foreach (var typeStates in column.States)
                {
                    if (!originStatesByType.ContainsKey(typeStates.Key))
                    {
                        originStatesByType[typeStates.Key] = _workItemDefinitionService
                            .GetTypeDefinition(ProjectConfiguration.ProjectName, typeStates.Key)
                            .GetAllowedTransitionOriginStates();
                    }

                    var originStates = originStatesByType[typeStates.Key];
                    transitions.Add(typeStates.Key, typeStates.Value);
                    transitions.Add(typeStates.Key, typeStates.Value
                        .Where(originStates.ContainsKey)
                        .SelectMany(state => originStates[state]));
                }

                result[column.Id] = transitions;
            }

            return result;
        }

        public BoardConfiguration GetBoardConfiguration()
        {
            return PostGetCleanUp(_boardConfigurationRepository.Get(ProjectConfiguration.ProjectGuid, _boardId, _cardTypes));
        }

        public virtual BoardConfigurationEditModel GetBoardConfigurationEditModel()
        {
            var boardConfiguration = GetBoardConfiguration();
            return new BoardConfigurationEditModel
            {
                Configuration = boardConfiguration,
                ValidationParameters = GetBoardConfigurationValidationParameters(boardConfiguration)
            };
        }

        /// <summary>
        /// Nothing is stored when the configuration is invalid; the result then carries the
        /// validation message.
        /// </summary>
        public SaveResult Save(BoardConfiguration boardConfiguration)
        {
            var validation = Validate(boardConfiguration);
            if (!validation.IsValid)
            {
                return new SaveResult { Success = false, Message = validation.Message };
            }

            _boardConfigurationRepository.Save(ProjectConfiguration.ProjectGuid, PreSaveCleanUp(boardConfiguration));
            return new SaveResult { Success = true, Message = Resources.BoardConfigurationChangesWereSaved };
        }

        public ValidationResult Validate()
        {
            return Validate(GetBoardConfiguration());
        }

        /// <summary>
        /// Per card type, the states its columns may hold and the fields its cards may show.
        /// </summary>
        protected BoardConfigurationValidationParameters GetBoardConfigurationValidationParameters(BoardConfiguration boardConfiguration)
        {
            var parameters = new BoardConfigurationValidationParameters();
            foreach (var cardType in _cardTypes)
            {
                parameters.AllowedStates[cardType] = _workItemDefinitionService.GetStates(cardType, ProjectConfiguration).ToList();
                parameters.ConfigurableFields[cardType] = _workItemDefinitionService.GetConfigurableFields(cardType, ProjectConfiguration);
            }

            return parameters;
        }

        /// <summary>
        /// Keeps only the board's card types, gives new columns an id and stamps the board id, so
        /// the stored configuration can be found again.
        /// </summary>
        protected virtual BoardConfiguration PreSaveCleanUp(BoardConfiguration boardConfiguration)
        {
            boardConfiguration.Id = _boardId;
            boardConfiguration.Cards = boardConfiguration.Cards.Where(x => _cardTypes.Contains(x.CardType)).ToList();
            foreach (var column in boardConfiguration.Columns)
            {
                if (column.Id == Guid.Empty) column.Id = Guid.NewGuid();
                column.States = column.States
                    .Where(x => _cardTypes.Contains(x.Key))
                    .ToDictionary(x => x.Key, x => x.Value);
            }

            return boardConfiguration;
        }

        /// <summary>
        /// A board without stored columns gets the default layout: one column for each state of
        /// each card type.
        /// </summary>
        protected virtual BoardConfiguration PostGetCleanUp(BoardConfiguration boardConfiguration)
        {
            if (boardConfiguration.Columns.Any()) return boardConfiguration;

            foreach (var cardType in _cardTypes)
            {
                foreach (var state in _workItemDefinitionService.GetStates(cardType, ProjectConfiguration))
                {
                    boardConfiguration.Columns.Add(new BoardConfigurationColumn
                    {
                        Id = DefaultColumnId(cardType, state),
                        Title = state,
                        Width = DefaultColumnWidth,
                        States = new Dictionary<string, List<string>> { { cardType, new List<string> { state } } }
                    });
                }
            }

            return boardConfiguration;
        }

        /// <summary>
        /// Derived from the board, type and state, so a default column keeps its id from one read
        /// to the next.
        /// </summary>
        private Guid DefaultColumnId(string cardType, string state)
        {
            using (var md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(_boardId + "/" + cardType + "/" + state)));
            }
        }

        private ValidationResult Validate(BoardConfiguration boardConfiguration)
        {
            return new BoardConfigurationValidator(_cardTypes)
                .IsValid(boardConfiguration, GetBoardConfigurationValidationParameters(boardConfiguration));
        }
    }
}
