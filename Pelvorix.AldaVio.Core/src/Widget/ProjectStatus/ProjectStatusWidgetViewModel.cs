namespace Pelvorix.AldaVio.Core.Widget.ProjectStatus
{
    /// <summary>
    /// Plain data for the project status widget; every field is text.
    /// </summary>
    public class ProjectStatusWidgetViewModel
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Stakeholders { get; set; }

        public string Notes { get; set; }

        public string Status { get; set; }
    }
}
