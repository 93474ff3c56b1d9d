/*
 * Returns the feature status items for a widget configuration under a project configuration.
 */
namespace Pelvorix.AldaVio.Core.Widget.FeatureStatus
{
    using System.Collections.Generic;

    using Pelvorix.AldaVio.Core.Configuration;

    public interface IFeatureStatusQueryService
    {
        IEnumerable<FeatureStatusItem> GetFeatureStatusItems(FeatureStatusConfiguration data, ProjectConfiguration projectConfig);
    }
}
