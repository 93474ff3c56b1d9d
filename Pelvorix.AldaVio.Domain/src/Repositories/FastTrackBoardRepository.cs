using System;
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Domain.Services.Licensing;
using Pelvorix.AldaVio.Domain.Services.Serialization;

namespace Pelvorix.AldaVio.Domain.Repositories
{
    /// <summary>
    /// Keeps the team's custom boards together in one team setting.
    /// </summary>
    public class FastTrackBoardRepository : IFastTrackBoardRepository
    {
        private const string FastTrackBoardsSetting = "FastTrackBoards";
        private readonly ITfsStorage tfsStorage;
        private readonly XmlSerializationService serializationService = new XmlSerializationService();

        public FastTrackBoardRepository(ITfsStorage tfsStorage)
        {
            this.tfsStorage = tfsStorage;
        }

        public List<FastTrackBoard> FindAll()
        {
            var stored = tfsStorage.ReadTeamSetting<string>(FastTrackBoardsSetting, null);
            return string.IsNullOrEmpty(stored) ? new List<FastTrackBoard>() : serializationService.Deserialize<List<FastTrackBoard>>(stored);
        }

        public FastTrackBoard FindById(string id)
        {
            return FindAll().FirstOrDefault(b => b.Id == id);
        }

        /// <summary>
        /// A new board with its own id and no columns; it is kept only once saved.
        /// </summary>
        public FastTrackBoard Create()
        {
            return new FastTrackBoard { Id = Guid.NewGuid().ToString(), Name = Resources.NewBoard };
        }

        /// <summary>
        /// Replaces the board with the same id, or adds it at the end.
        /// </summary>
        public void Save(FastTrackBoard fastTrackBoard)
        {
            var boards = FindAll();
            var index = boards.FindIndex(b => b.Id == fastTrackBoard.Id);
            if (index < 0)
                boards.Add(fastTrackBoard);
            else
                boards[index] = fastTrackBoard;
            Store(boards);
        }

        public void Delete(string id)
        {
            Store(FindAll().Where(b => b.Id != id).ToList());
        }

        private void Store(List<FastTrackBoard> boards)
        {
            tfsStorage.WriteTeamSetting(FastTrackBoardsSetting, serializationService.Serialize(boards));
        }
    }
}
