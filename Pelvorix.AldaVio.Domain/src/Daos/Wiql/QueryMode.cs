/*
 * Two query modes: DirectLinks and Tree; DirectLinks is zero and so the default.
 */
namespace Pelvorix.AldaVio.Domain.Daos.Wiql
{
    public enum QueryMode
    {
        DirectLinks,
        Tree
    }
}
