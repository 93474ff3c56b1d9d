namespace Pelvorix.AldaVio.Core.Widget
{
    /// <summary>
    /// The settings every widget stores as JSON: its type, the project, team, iteration and area
    /// it shows, and its name. Ids are kept as text, as the editors post them.
    /// </summary>
    public class WidgetConfiguration
    {
        public string WidgetType { get; set; }

        public string Name { get; set; }

        public string ProjectGuid { get; set; }

        public string Project { get; set; }

        /// <summary>
        /// The team id.
        /// </summary>
        public string Team { get; set; }

        public bool IgnoreTeamClassification { get; set; }

        public string IterationId { get; set; }

        public string Iteration { get; set; }

        public string AreaId { get; set; }

        public string Area { get; set; }
    }
}
