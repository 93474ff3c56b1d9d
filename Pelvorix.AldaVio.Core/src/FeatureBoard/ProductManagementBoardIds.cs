/*
 * Holds the fixed Guid that identifies the feature board.
 */
using System;

namespace Pelvorix.AldaVio.Core.FeatureBoard
{
    public class ProductManagementBoardIds
    {
        public static readonly Guid FeatureBoardId = Guid.Parse("D48DDD45-4D4C-4A1A-B6AA-71A97A585F6B");
    }
}
