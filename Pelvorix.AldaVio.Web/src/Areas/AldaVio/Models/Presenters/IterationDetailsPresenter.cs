/*
 * Builds the iteration details view model from a backlog's details and the available boards.
 * Planned and actual budgets are formatted with the current culture. When sprintGoalOnly is set,
 * the planned budget, the actual budget and the board picker get the "hidden" class. The actual
 * budget is also hidden for the project's root backlog. The board dropdown is built lazily and
 * then materialized with ToList.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.Mvc;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters
{
  public class IterationDetailsPresenter : IIterationDetailsPresenter
  {
    private readonly IApplicationContext applicationContext;

    public IterationDetailsPresenter(IApplicationContext applicationContext)
    {
      this.applicationContext = applicationContext;
    }

    public IterationDetailsViewModel GetIterationDetailsViewModel(Backlog backlog, List<FastTrackBoard> fastTrackBoards, bool sprintGoalOnly)
    {
      return new IterationDetailsViewModel
      {
        IterationId = backlog.Id,
        IterationName = backlog.Name,
        PlannedBudget = backlog.Details.PlannedBudget.ToString(CultureInfo.CurrentCulture),
        PlannedBudgetClass = GetPlannedBudgetClass(sprintGoalOnly),
        ActualBudget = backlog.Details.ActualBudget.ToString(CultureInfo.CurrentCulture),
        ActualBudgetClass = GetActualBudgetClass(backlog, sprintGoalOnly),
        SprintGoal = backlog.Details.SprintGoal,
        RetrospectiveNotes = backlog.Details.RetrospectiveNotes,
        BoardClass = GetBoardClass(sprintGoalOnly),
        Boards = GetBoardSelectListItems(fastTrackBoards, backlog.Details.BoardId).ToList(),
        SelectedBoard = backlog.Details.BoardId
      };
    }

    static string GetPlannedBudgetClass(bool sprintGoalOnly)
    {
      return sprintGoalOnly ? "hidden" : string.Empty;
    }

    string GetActualBudgetClass(Backlog backlog, bool sprintGoalOnly)
    {
      // The double negation amounts to "sprintGoalOnly or this is the root backlog". With
      // sprintGoalOnly false, the root backlog is hidden and any other iteration is shown.
      return !(!sprintGoalOnly && applicationContext.Project.RootBacklog.Id != backlog.Id) ? "hidden" : string.Empty;
    }

    static string GetBoardClass(bool sprintGoalOnly)
    {
      return sprintGoalOnly ? "hidden" : string.Empty;
    }

    /// <summary>
    /// First yields a "no board" entry with an empty value, selected when selectedBoardId is null
    /// or empty. Then it yields the boards sorted by name, each selected when its Id equals
    /// selectedBoardId. A non-empty id that matches no board leaves nothing selected.
    /// </summary>
    static IEnumerable<SelectListItem> GetBoardSelectListItems(IEnumerable<FastTrackBoard> fastTrackBoards, string selectedBoardId)
    {
      yield return new SelectListItem
      {
        Text = Resources.NoBoardSelected,
        Value = string.Empty,
        Selected = string.IsNullOrEmpty(selectedBoardId)
      };

      var boards = fastTrackBoards.OrderBy(b => b.Name)
          .Select(b => new SelectListItem { Text = b.Name, Value = b.Id, Selected = b.Id == selectedBoardId });
      foreach (SelectListItem selectListItem in boards) yield return selectListItem;
    }
  }
}
