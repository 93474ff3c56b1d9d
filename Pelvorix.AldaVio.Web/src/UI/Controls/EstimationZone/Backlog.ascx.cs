namespace Pelvorix.AldaVio.Web.UI.Controls.EstimationZone
{
    /// <summary>
    /// The estimation zone's list of items still to estimate.
    /// </summary>
    public partial class Backlog : AldaVioControl
    {
    }
}
