/*
 * Builds view models for the iteration boxes of the planning board: a flat model for the root
 * backlog and a nested tree for the iterations beneath it. The recursive overload orders each
 * level, formats dates, and derives CSS classes for selection, statistics and children expansion
 * from the stored iteration view and the project context. It then recurses into each model's
 * Iterations list. Expansion here is only read: the selected iteration's ancestors are shown open,
 * but nothing is written back to the stored view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;
using Pelvorix.AldaVio.Domain.Properties;


namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.ProductBacklog
{
    public class BacklogBoxPresenter : IBacklogBoxPresenter
    {
        private readonly IApplicationContext applicationContext;
        
        public BacklogBoxPresenter(IApplicationContext applicationContext)
        {
            this.applicationContext = applicationContext;
        }

        public List<BacklogBoxViewModel> GetIterationsViewModels(List<Backlog> backlogs)
        {
            var iterationViewModels = new List<BacklogBoxViewModel>();
            return GetIterationsViewModels(backlogs, iterationViewModels);
        }

        /// <summary>
        /// The root model carries only identity, path and the selection class; dates, level,
        /// statistics and children classes stay at their defaults.
        /// </summary>
        public BacklogBoxViewModel GetRootBacklogViewModel(Backlog backlog)
        {
            return new BacklogBoxViewModel
                       {
                           Id = backlog.Id,
                           Name = backlog.Name,
                           Path = backlog.Path,
                           SelectedCssClass = applicationContext.Project.IterationId == backlog.Id ? "selectedBacklog" : string.Empty
                       };
        }

        private List<BacklogBoxViewModel> GetIterationsViewModels(IEnumerable<Backlog> backlogs, List<BacklogBoxViewModel> iterationViewModels)
        {
            // A missing start date sorts as DateTime.MaxValue, so undated iterations follow all
            // dated ones at the same level, with ties broken by name. For example, two undated
            // iterations named B and A come after any dated one, as A then B.
            foreach (var iteration in backlogs.OrderBy(b => b.StartDate ?? DateTime.MaxValue).ThenBy(b=>b.Name))
            {
                var areStatisticsExpanded = applicationContext.View.PlanningBoardIterationView.AreDetailsExpanded(iteration.Id);
                var areChildrenExpanded = AreChildrenExpanded(iteration);

                var iterationViewModel = new BacklogBoxViewModel
                                             {
                                                 Id = iteration.Id,
                                                 Name = iteration.Name,
                                                 StartDate = GetFormattedDate(iteration.StartDate),
                                                 EndDate = GetFormattedDate(iteration.EndDate),
                                                 LevelCssClass = string.Format("child_lvl{0}", iteration.Level),
                                                 SelectedCssClass = applicationContext.Project.IterationId == iteration.Id ? "selectedBacklog" : string.Empty,
                                                 StatisticsCssClass = areStatisticsExpanded ? string.Empty : "hidden",
                                                 StatisticsButtonCssClass = areStatisticsExpanded ? "sprintMetricsButtonUp" : "sprintMetricsButtonDown",
                                                 ChildrenCssClass = areChildrenExpanded ? string.Empty : "hidden",
                                                 ChildrenButtonCssClass = areChildrenExpanded ? "childrenButtonDown" : "childrenButtonRight",
                                                 Path = iteration.Path
                                             };
                // Set after construction because the tooltip is built from the model's already
                // formatted StartDate and EndDate strings.
                iterationViewModel.InformationTooltip = GetInformationTooltip(iterationViewModel);

                iterationViewModels.Add(iterationViewModel);
                // Children are sorted and converted by the same method, so every level gets the
                // date-then-name order.
                if (iteration.ChildBacklogs.Count > 0) GetIterationsViewModels(iteration.ChildBacklogs, iterationViewModel.Iterations);
            }

            return iterationViewModels;
        }

        /// <summary>
        /// Open when the stored view says so, or when the selected iteration lies somewhere beneath
        /// this one; the selected iteration itself does not count.
        /// </summary>
        private bool AreChildrenExpanded(Backlog backlog)
        {
            var projectContext = applicationContext.Project;
            return applicationContext.View.PlanningBoardIterationView.AreChildrenExpanded(backlog.Id) ||
                   (backlog.Id != projectContext.IterationId && projectContext.CurrentProject.ExistsUnder(backlog.Id, projectContext.IterationId));
        }

        private string GetInformationTooltip(BacklogBoxViewModel iterationViewModel)
        {
            // The resource text is used only when both dates are missing; with one date missing
            // the result still has the dash, for example "start - " with an empty end.
            return iterationViewModel.StartDate == string.Empty && iterationViewModel.EndDate == string.Empty
                       ? Resources.SprintDetails
                       : string.Format("{0} - {1}", iterationViewModel.StartDate, iterationViewModel.EndDate);
        }

        private string GetFormattedDate(DateTime? date)
        {
            // ToShortDateString formats with the current thread culture, so the same date can
            // render differently per request culture.
            return !date.HasValue ? string.Empty : date.Value.ToShortDateString();
        }
    }
}
