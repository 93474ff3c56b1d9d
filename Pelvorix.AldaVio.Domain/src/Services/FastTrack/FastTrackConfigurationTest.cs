/*
 * Names the four readiness checks whose pass or fail results the fast-track validator reports.
 */
namespace Pelvorix.AldaVio.Domain.Services.FastTrack
{
    public enum FastTrackConfigurationTest
    {
        IterationSelected,
        WorkItemTypeFastTrackFieldDefined,
        ConfigurationMappingFileFastTrackFieldDefined,
        FastTrackColumnsDefined
    }
}
