using System.Collections.Generic;
using System.Web.Mvc;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared
{
    /// <summary>
    /// The iteration details editor: budgets, sprint goal, retrospective notes and the custom
    /// board. A class of "hidden" hides its part.
    /// </summary>
    public class IterationDetailsViewModel
    {
        public int IterationId { get; set; }
        public string IterationName { get; set; }
        public string PlannedBudget { get; set; }
        public string PlannedBudgetClass { get; set; }
        public string ActualBudget { get; set; }
        public string ActualBudgetClass { get; set; }
        public string SprintGoal { get; set; }
        public string RetrospectiveNotes { get; set; }
        public string BoardClass { get; set; }
        public List<SelectListItem> Boards { get; set; }
        public string SelectedBoard { get; set; }
    }
}
