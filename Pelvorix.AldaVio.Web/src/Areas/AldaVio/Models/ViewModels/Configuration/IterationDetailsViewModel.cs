using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Configuration
{
    /// <summary>
    /// One iteration of the budgets tree, with its child iterations.
    /// </summary>
    public class IterationDetailsViewModel
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public int Level { get; set; }

        /// <summary>
        /// Level and Dots are stored separately and are not derived from the depth of the child
        /// list.
        /// </summary>
        public string Dots { get; set; }

        public bool ShowActualBudget { get; set; }

        public string ActualBudget { get; set; }

        public string PlannedBuget { get; set; }

        public string Board { get; set; }

        /// <summary>
        /// Each child holds its own children, so the whole budget tree hangs from the top-level
        /// items.
        /// </summary>
        public List<IterationDetailsViewModel> ChildIterationDetailsViewModels { get; set; }
    }
}
