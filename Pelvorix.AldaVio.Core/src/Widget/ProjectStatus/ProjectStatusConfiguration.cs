namespace Pelvorix.AldaVio.Core.Widget.ProjectStatus
{
    /// <summary>
    /// The project status the user writes: stakeholders, notes and a status, under the widget's
    /// name.
    /// </summary>
    public class ProjectStatusConfiguration : WidgetConfiguration
    {
        public string Id { get; set; }

        public string Stakeholders { get; set; }

        public string Notes { get; set; }

        public string Status { get; set; }
    }
}
