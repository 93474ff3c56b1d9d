/*
 * Looks up the project, then loads the chosen iteration's backlog and every leaf backlog under it.
 * It returns a model that pairs the iteration's own planned budget with the summed actual budgets
 * of the leaves. Planned budget comes only from the iteration, and actual budget comes only from
 * the leaves. The call throws an AldaVioException when both figures are zero.
 */
using System.Linq;

using Pelvorix.AldaVio.Domain.Exceptions;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Domain.Repositories;

namespace Pelvorix.AldaVio.Domain.Services.SunsetGraph{
  /// <summary>
  /// Compares an iteration's planned budget with the actual budget summed over its leaf backlogs.
  /// </summary>
  public class BudgetGraphService : IBudgetGraphService {
    private readonly IBacklogRepository backlogRepository;
    private readonly IProjectRepository projectRepository;
    public BudgetGraphService(IBacklogRepository backlogRepository, IProjectRepository projectRepository) {
      this.backlogRepository = backlogRepository;
      this.projectRepository = projectRepository;
    }
    public BudgetGraphModel BuildGraphData(string projectName, string teamId, bool ignoreTeamClassification, int iterationId){
      var project           = projectRepository.GetProject(projectName, teamId);
      var iteration         = backlogRepository.GetBacklog(project, teamId, ignoreTeamClassification, iterationId, true);
      var leafBacklogs      = backlogRepository.GetLeafBacklogsWithDetailsUnder(project, teamId, ignoreTeamClassification, iterationId);
      var rootIterationPlannedBudget = iteration.Details.PlannedBudget;
      // Summing an empty leaf list gives zero, so an iteration with no leaves reaches the check
      // below with an actual budget of zero. It fails there only if its planned budget is also
      // zero.
      var totalActualBudget    = leafBacklogs.Sum(b => b.Details.ActualBudget);
      // Only the case where both totals are zero is rejected; one zero total is still charted.
      if (totalActualBudget == 0 && rootIterationPlannedBudget == 0) throw new AldaVioException(Resources.SunsetBudgetHasNoBudget);
      return new BudgetGraphModel{
        RootIterationPlannedBudget = rootIterationPlannedBudget,
        TotalActualBudget = totalActualBudget,
        IterationName = iteration.Name
      };
    }
  }
}
