namespace Pelvorix.AldaVio.Core.Widget.StoryPointBurndown
{
    /// <summary>
    /// Adds the reference iteration and area that the burndown is compared with.
    /// </summary>
    public class StoryPointBurndownConfiguration : WidgetConfiguration
    {
        public int ReferenceIterationId { get; set; }

        public int ReferenceAreaId { get; set; }
    }
}
