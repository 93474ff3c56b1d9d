/*
 * Builds the iteration details configuration list. The root backlog comes first, followed by the
 * given backlogs ordered by start date and then name, and each entry holds its child backlogs in
 * the same order, built recursively. Every entry shows currency-formatted budgets and the name of
 * its board, looked up through the board repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Configuration;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Configuration
{
    using System.Globalization;

    public class IterationDetailsConfigurationPresenter : IIterationDetailsConfigurationPresenter
    {
        private readonly IFastTrackBoardRepository fastTrackBoardRepository;

        public IterationDetailsConfigurationPresenter(IFastTrackBoardRepository fastTrackBoardRepository)
        {
            this.fastTrackBoardRepository = fastTrackBoardRepository;
        }

        public IterationDetailsConfigurationViewModel GetIterationDetailsConfigurationViewModel(Backlog rootBacklog, List<Backlog> backlogs)
        {
            var result = new IterationDetailsConfigurationViewModel
            {
                IterationDetailsViewModels = this.GetIterationDetailsViewModels(backlogs)
            };

            // The root is converted like any other backlog, then has its actual budget hidden and
            // is inserted at index 0, ahead of the sorted backlogs.
            var rootIterationViewModel = this.ConvertBacklogToIterationDetailsViewModel(rootBacklog);
            rootIterationViewModel.ShowActualBudget = false;
            result.IterationDetailsViewModels.Insert(0, rootIterationViewModel);

            return result;
        }

        private List<IterationDetailsViewModel> GetIterationDetailsViewModels(IEnumerable<Backlog> backlogs)
        {
            // Backlogs without a start date are mapped to DateTime.MaxValue, so they sort after
            // all dated ones; ties, including all undated backlogs, are ordered by name.
            return backlogs
                .OrderBy(b => b.StartDate ?? DateTime.MaxValue)
                .ThenBy(b => b.Name)
                .Select(this.ConvertBacklogToIterationDetailsViewModel)
                .ToList();
        }

        private IterationDetailsViewModel ConvertBacklogToIterationDetailsViewModel(Backlog backlog)
        {
            // A null from FindById is replaced by an empty FastTrackBoard, so its Name can be read
            // without a null check.
            var board = this.fastTrackBoardRepository.FindById(backlog.Details.BoardId) ?? new FastTrackBoard();

            // Dots holds Level + 1 bullets, so level 2 gives three. "C0" formats currency with no
            // decimals in the current culture, and children recurse with one repository lookup per
            // backlog.
            return new IterationDetailsViewModel
            {
                Id = backlog.Id.ToString(CultureInfo.InvariantCulture),
                Name = backlog.Name,
                Level = backlog.Level,
                Dots = new string('•', backlog.Level + 1),
                ShowActualBudget = true,
                ActualBudget = backlog.Details.ActualBudget.ToString("C0"),
                PlannedBuget = backlog.Details.PlannedBudget.ToString("C0"),
                Board = board.Name,
                ChildIterationDetailsViewModels = GetIterationDetailsViewModels(backlog.ChildBacklogs)
            };
        }
    }
}
