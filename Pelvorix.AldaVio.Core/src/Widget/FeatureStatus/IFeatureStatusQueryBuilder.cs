/*
 * Turns a feature status configuration and a project configuration into a work item query.
 */
namespace Pelvorix.AldaVio.Core.Widget.FeatureStatus
{
    using Configuration;
    using Tfs;

    public interface IFeatureStatusQueryBuilder
    {
        WorkItemQuery BuildQuery(FeatureStatusConfiguration configuration, ProjectConfiguration projectConfig);
    }
}
