/*
 * Stores fast track boards keyed by string id, with list, find, create, save and delete
 * operations.
 */
using Pelvorix.AldaVio.Domain.Models;
using System.Collections.Generic;

#nullable enable
namespace Pelvorix.AldaVio.Domain.Repositories
{
    public interface IFastTrackBoardRepository
    {
        List<FastTrackBoard> FindAll();

        /// <summary>
        /// The nullable return means callers must handle a board that is not found.
        /// </summary>
        FastTrackBoard? FindById(string id);

        FastTrackBoard Create();

        void Save(FastTrackBoard fastTrackBoard);

        void Delete(string id);
    }
}
