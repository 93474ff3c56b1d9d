namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared
{
    /// <summary>
    /// The sprint goal panel of a board: the goal and dates of the selected iteration and area.
    /// </summary>
    public class SprintGoalViewModel
    {
        public string SprintGoal { get; set; }
        public string SprintDates { get; set; }
        public int IterationId { get; set; }
        public string IterationGuid { get; set; }
        public bool IsRootIteration { get; set; }
        public int AreaId { get; set; }
        public string CurrentIterationName { get; set; }
        public string CurrentAreaName { get; set; }
    }
}
