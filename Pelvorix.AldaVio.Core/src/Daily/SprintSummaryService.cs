using System;
using Pelvorix.AldaVio.Core.Daily.Models;
using Pelvorix.AldaVio.Core.Tfs;

namespace Pelvorix.AldaVio.Core.Daily
{
    public class SprintSummaryService : ISprintSummaryService
    {
        private readonly IProjectDao projectDao;

        public SprintSummaryService(IProjectDao projectDao)
        {
            this.projectDao = projectDao;
        }

        public SprintSummary GetSprintSummary(string projectName, int iterationId)
        {
            var project = projectDao.GetProject(projectName);
            var iteration = projectDao.GetIteration(new Guid(project.Guid), iterationId);

            var summary = new SprintSummary
            {
                IterationId = iteration.Id,
                Name = iteration.Path.TakeLastPath(),
                Path = iteration.Path,
                StartDate = iteration.StartDate,
                EndDate = iteration.EndDate
            };

            // Without both dates, WorkingDays and WorkingDaysRemaining are never set.
            if (iteration.StartDate.HasValue && iteration.EndDate.HasValue)
            {
                var start = iteration.StartDate.Value.Date;
                var end = iteration.EndDate.Value.Date;
                summary.WorkingDays = CountWorkingDays(start, end);
                // Counting starts at today or at the start, whichever is later. With a Monday
                // start, a Friday end and a Wednesday today, WorkingDays is 5 and
                // WorkingDaysRemaining is 3. After the end date it is 0.
                summary.WorkingDaysRemaining = CountWorkingDays(DateTime.Today > start ? DateTime.Today : start, end);
            }

            return summary;
        }

        /// <summary>
        /// The days from first to last, both included, that are not Saturday or Sunday.
        /// </summary>
        private static int CountWorkingDays(DateTime first, DateTime last)
        {
            var count = 0;
            // A first day after the last day gives 0.
            for (var day = first; day <= last; day = day.AddDays(1))
            {
                if (day.DayOfWeek != DayOfWeek.Saturday && day.DayOfWeek != DayOfWeek.Sunday)
                    count++;
            }

            return count;
        }
    }
}
