using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Pelvorix.AldaVio.Domain.Repositories;

namespace Pelvorix.AldaVio.Domain.Services
{
    /// <summary>
    /// Tells which custom board each iteration of the team uses, from the iterations' details.
    /// </summary>
    public class CustomBoardService : ICustomBoardService
    {
        private readonly IterationDetailsRepository iterationDetailsRepository;

        public CustomBoardService(IterationDetailsRepository iterationDetailsRepository)
        {
            this.iterationDetailsRepository = iterationDetailsRepository;
        }

        /// <summary>
        /// Keyed by iteration id; iterations without a board are left out.
        /// </summary>
        public IDictionary<string, string> GetBoardIdByIteration()
        {
            return iterationDetailsRepository.LoadAll()
                .Where(d => !string.IsNullOrEmpty(d.BoardId))
                .ToDictionary(d => d.IterationId.ToString(CultureInfo.InvariantCulture), d => d.BoardId);
        }
    }
}
