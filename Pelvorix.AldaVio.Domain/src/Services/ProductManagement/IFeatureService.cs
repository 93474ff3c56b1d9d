using Pelvorix.AldaVio.Domain.Models;
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Domain.Services.ProductManagement
{
    /// <summary>
    /// Finds features and links backlog items to them.
    /// </summary>
    public interface IFeatureService
    {
        FeatureCollection FindAll(int iterationId, int areaId);

        /// <summary>
        /// Only features related to the given backlog ids are returned.
        /// </summary>
        FeatureCollection FindFeaturesFor(int currentRootIterationId, int currentRootAreaId, IEnumerable<int> backlogItemIds);

        /// <summary>
        /// Only items whose ids appear in backlogItemIds are linked to featureId.
        /// </summary>
        void LinkToFeature(BacklogItems backlogItems, List<int> backlogItemIds, int featureId);
    }
}
