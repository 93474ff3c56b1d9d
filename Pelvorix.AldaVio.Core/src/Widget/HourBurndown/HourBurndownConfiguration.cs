namespace Pelvorix.AldaVio.Core.Widget.HourBurndown
{
    /// <summary>
    /// Adds the reference iteration and area that the burndown is compared with.
    /// </summary>
    public class HourBurndownConfiguration : WidgetConfiguration
    {
        public int ReferenceIterationId { get; set; }

        public int ReferenceAreaId { get; set; }
    }
}
