namespace Pelvorix.AldaVio.Core.Widget.ProjectName
{
    public class ProjectNameConfiguration : WidgetConfiguration
    {
        /// <summary>
        /// "both", "project" or "team": the names the widget shows.
        /// </summary>
        public string Show { get; set; }
    }
}
