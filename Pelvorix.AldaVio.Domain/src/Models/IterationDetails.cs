namespace Pelvorix.AldaVio.Domain.Models
{
    /// <summary>
    /// What a team notes about one iteration: its goal, budgets, custom board and retrospective.
    /// </summary>
    public class IterationDetails
    {
        public int IterationId { get; set; }

        public string SprintGoal { get; set; }

        public int PlannedBudget { get; set; }

        public int ActualBudget { get; set; }

        public string BoardId { get; set; }

        public string RetrospectiveNotes { get; set; }
    }
}
