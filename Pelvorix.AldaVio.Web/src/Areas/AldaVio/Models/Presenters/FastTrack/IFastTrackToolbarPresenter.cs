namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.FastTrack
{
    /// <summary>
    /// The custom board toolbar.
    /// </summary>
    public interface IFastTrackToolbarPresenter
    {
    }
}
