/*
 * Serializable holder for a planned root-iteration budget, total actual budget and iteration name.
 */
using System;

namespace Pelvorix.AldaVio.Domain.Models
{
    [Serializable]
    public class BudgetGraphModel
    {        
        public int RootIterationPlannedBudget { get; set; }
        public int TotalActualBudget { get; set; }
        public string IterationName { get; set; }
    }
}
