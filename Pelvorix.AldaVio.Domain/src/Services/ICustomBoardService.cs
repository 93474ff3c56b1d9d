/*
 * Maps iteration keys to board ids, with both stored as strings.
 */
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Domain.Services
{
    public interface ICustomBoardService
    {
        IDictionary<string, string> GetBoardIdByIteration();
    }
}
