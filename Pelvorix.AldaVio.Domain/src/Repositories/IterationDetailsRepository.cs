using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Services.Licensing;
using Pelvorix.AldaVio.Domain.Services.Serialization;

namespace Pelvorix.AldaVio.Domain.Repositories
{
    /// <summary>
    /// Keeps the details of the collection's iterations together in one collection setting, each
    /// under its iteration id, whichever team saves or reads them.
    /// </summary>
    public class IterationDetailsRepository : IIterationDetailsRepository
    {
        private const string IterationDetailsPropertyName = "/AldaVio/IterationDetails";
        private readonly ITfsStorage tfsStorage;
        private readonly XmlSerializationService serializationService = new XmlSerializationService();

        public IterationDetailsRepository(ITfsStorage tfsStorage)
        {
            this.tfsStorage = tfsStorage;
        }

        public void SaveIterationDetails(IterationDetails iterationDetails)
        {
            var all = LoadAll().Where(d => d.IterationId != iterationDetails.IterationId).ToList();
            all.Add(iterationDetails);
            tfsStorage.WriteSystemProperty(IterationDetailsPropertyName, serializationService.Serialize(all));
        }

        /// <summary>
        /// An iteration without saved details gets empty ones.
        /// </summary>
        public IterationDetails LoadIterationDetails(int iterationId)
        {
            return LoadAll().FirstOrDefault(d => d.IterationId == iterationId) ?? new IterationDetails { IterationId = iterationId };
        }

        public List<IterationDetails> LoadAll()
        {
            var stored = tfsStorage.ReadSystemProperty(IterationDetailsPropertyName);
            return string.IsNullOrEmpty(stored) ? new List<IterationDetails>() : serializationService.Deserialize<List<IterationDetails>>(stored);
        }
    }
}
