/*
 * Extends the board edit model with the project's available card options.
 */
using Pelvorix.AldaVio.Core.ConfigurableBoards.Model;

namespace Pelvorix.AldaVio.Core.FeatureBoard
{
    public class FeatureBoardConfigurationEditModel : BoardConfigurationEditModel
    {
        public Common.AvailableOptions AvailableOptions { get; set; }
    }
}
