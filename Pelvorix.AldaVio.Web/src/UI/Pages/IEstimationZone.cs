namespace Pelvorix.AldaVio.Web.UI.Pages
{
    /// <summary>
    /// The estimation zone page, which its commands are given.
    /// </summary>
    public interface IEstimationZone
    {
    }
}
