/*
 * Fills the sprint goal widget's view model from an iteration backlog. The backlog name becomes
 * the subtitle and its id is carried along, together with either the stored goal or a message
 * explaining why no goal can be shown.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard
{
  public class SprintGoalPresenter : ISprintGoalPresenter
  {
    public SprintGoalViewModel GetSprintGoalViewModel(Backlog backlog)
    {
      var viewModel = new SprintGoalViewModel {Subtitle = backlog.Name, IterationId = backlog.Id};
      SetSprintGoal(viewModel, backlog);
      return viewModel;
    }

    /// <summary>
    /// Set property Goal or RawGoal on the sprintGoalViewModel
    /// </summary>
    public void SetSprintGoal(SprintGoalViewModel sprintGoalViewModel, Backlog backlog)
    {
      // Each call sets exactly one of RawGoal or Goal; a backlog without details cannot hold a
      // goal.
      if (backlog.Details == null)
      {
        sprintGoalViewModel.RawGoal = Resources.CannotSetSprintGoalForSelectedIteration;
      }
      else if (string.IsNullOrEmpty(backlog.Details.SprintGoal))
      {
        // The anchor's opening and closing tags are passed as format arguments 0 and 1, so RawGoal
        // carries HTML.
        sprintGoalViewModel.RawGoal = string.Format(Resources.SprintGoalNotSetForSelectedIteration, "<a class='noSprintGoalSet' href='#'>", "</a>");
      }
      else
        sprintGoalViewModel.Goal = backlog.Details.SprintGoal;
    }
  }
}
