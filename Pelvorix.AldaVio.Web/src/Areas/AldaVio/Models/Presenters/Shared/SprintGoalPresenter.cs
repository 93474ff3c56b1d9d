/*
 * Builds the sprint goal header for one iteration and area. It fills in a prompt when no goal is
 * set, formats the sprint dates, and flags whether the iteration is the project's root backlog.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Shared
{
    public class SprintGoalPresenter : ISprintGoalPresenter
    {
        private readonly IBacklogRepository backlogRepository;

        public SprintGoalPresenter(IBacklogRepository backlogRepository)
        {
            this.backlogRepository = backlogRepository;
        }

        /// <summary>
        /// The root backlog is fetched on every call so that IsRootIteration can compare ids. When
        /// the iteration's id matches the root's id, the view treats it as the root iteration.
        /// </summary>
        public SprintGoalViewModel GetSprintGoalViewModel(IProject project, Backlog backlog, Area area)
        {
            var rootBacklog = backlogRepository.GetRootBacklog(project);
            var sprintGoal = backlog.Details.SprintGoal;

            // A null or empty goal is replaced by the set-sprint-goal prompt, so SprintGoal is
            // never empty.
            if (string.IsNullOrEmpty(sprintGoal))
                sprintGoal = Resources.SetSprintGoal;

            return new SprintGoalViewModel
            {
                SprintGoal = sprintGoal,
                SprintDates = FormatSprintDates(backlog),
                IterationId = backlog.Id,
                IterationGuid = backlog.Guid,
                IsRootIteration = rootBacklog.Id == backlog.Id,
                AreaId = area.Id,
                CurrentIterationName = backlog.Name,
                CurrentAreaName = area.Name,
            };
        }

        /// <summary>
        /// Both dates must be present; if either is missing, the no-dates text is returned.
        /// Otherwise the two nullable values fill placeholders 0 and 1 of the IterationDates
        /// format.
        /// </summary>
        private string FormatSprintDates(Backlog backlog)
        {
            if (!backlog.StartDate.HasValue || !backlog.EndDate.HasValue)
                return Resources.NoIterationDates;
            return string.Format(Resources.IterationDates, backlog.StartDate, backlog.EndDate);
        }
    }
}
