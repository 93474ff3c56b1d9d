namespace Pelvorix.AldaVio.Core.Widget.ProjectName
{
    public class ProjectNameWidgetViewModel
    {
        public string Project { get; set; }

        public string Team { get; set; }

        /// <summary>
        /// The last segment of the iteration path.
        /// </summary>
        public string Iteration { get; set; }

        public bool ShowProjectName { get; set; }

        public bool ShowTeamName { get; set; }
    }
}
