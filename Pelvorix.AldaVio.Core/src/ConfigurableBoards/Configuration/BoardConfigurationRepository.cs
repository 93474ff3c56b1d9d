/*
 * Reads and writes one board's configuration as two stored JSON settings, both keyed by board id:
 * the card part as a project setting and the column list as a user setting. Get merges the two and
 * then drops cards and column states whose type is not allowed. Save splits a configuration back
 * into the same two settings. Both use the same key builders, so Get reads what Save wrote.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Core.Common;
using Pelvorix.AldaVio.Core.ConfigurableBoards.Model;
using Pelvorix.AldaVio.Domain.Services.Licensing;

namespace Pelvorix.AldaVio.Core.ConfigurableBoards.Configuration
{
    /// <summary>
    /// Stores board configurations as JSON. The cards are shared by the project, while the columns
    /// are kept per user, since changes to them apply only to the user's own edition of the board.
    /// </summary>
    public class BoardConfigurationRepository : IBoardConfigurationRepository
    {
        /// <summary>
        /// For board id G, the cards are stored under "boards/G" and the columns under
        /// "boards/G/columns".
        /// </summary>
        private const string BoardRegistryKeyPrefix = "boards/";
        private const string ColumnsRegistryKeySuffix = "/columns";

        private readonly ITfsStorage _storage;

        public BoardConfigurationRepository(ITfsStorage storage)
        {
            _storage = storage;
        }

        /// <summary>
        /// Without stored cards the board gets one default card per allowed type; without stored
        /// columns the configuration has none.
        /// </summary>
        public BoardConfiguration Get(Guid projectGuid, Guid boardId, IEnumerable<string> restrictToCardTypes)
        {
            var cardTypes = restrictToCardTypes.ToList();
            // A missing or blank setting falls back to a new configuration with one default card
            // per allowed type, in the order the types are given.
            var json = _storage.ReadProjectSetting<string>(projectGuid, BoardKey(boardId), null);
            var boardConfiguration = string.IsNullOrWhiteSpace(json)
                ? new BoardConfiguration { Id = boardId, Cards = cardTypes.Select(x => new BoardConfigurationCard { CardType = x }).ToList() }
                : JsonHelper.Deserialize<BoardConfiguration>(json);

            // The columns key holds only the board id; no project guid is passed for this read.
            var columnsJson = _storage.ReadUserSetting<string>(ColumnsKey(boardId), null);
            boardConfiguration.Columns = string.IsNullOrWhiteSpace(columnsJson)
                ? new List<BoardConfigurationColumn>()
                : JsonHelper.Deserialize<List<BoardConfigurationColumn>>(columnsJson);

            // The filter also applies to stored data, so a card or column state of a type that is
            // not allowed is left out. An allowed type with no stored card gets no card here.
            boardConfiguration.Cards = boardConfiguration.Cards.Where(x => cardTypes.Contains(x.CardType)).ToList();
            foreach (var column in boardConfiguration.Columns)
            {
                column.States = column.States
                    .Where(x => cardTypes.Contains(x.Key))
                    .ToDictionary(x => x.Key, x => x.Value);
            }

            return boardConfiguration;
        }

        public void Save(Guid projectGuid, BoardConfiguration boardConfiguration)
        {
            // The shared copy takes only Id and Cards. Its Columns keeps the constructor's empty
            // list, so the columns are written only to the user setting.
            var shared = new BoardConfiguration { Id = boardConfiguration.Id, Cards = boardConfiguration.Cards };
            _storage.WriteProjectSetting(projectGuid, BoardKey(boardConfiguration.Id), JsonHelper.Serialize(shared));
            _storage.WriteUserSetting(ColumnsKey(boardConfiguration.Id), JsonHelper.Serialize(boardConfiguration.Columns));
        }

        private static string BoardKey(Guid boardId)
        {
            return BoardRegistryKeyPrefix + boardId;
        }

        private static string ColumnsKey(Guid boardId)
        {
            return BoardRegistryKeyPrefix + boardId + ColumnsRegistryKeySuffix;
        }
    }
}
