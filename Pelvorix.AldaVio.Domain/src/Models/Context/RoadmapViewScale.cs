/*
 * Time units for a roadmap view's scale, from day up to year.
 */
namespace Pelvorix.AldaVio.Domain.Models.Context
{
    public enum RoadmapViewScale
    {
        Day,
        Week,
        Month,
        Year
    }
}
