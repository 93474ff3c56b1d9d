using System;
using System.Linq;
using Pelvorix.AldaVio.Core.Common;
using Pelvorix.AldaVio.Core.Daily.Models;
using Pelvorix.AldaVio.Core.Tfs;

namespace Pelvorix.AldaVio.Core.Daily
{
    /// <summary>
    /// The team's iterations and areas for the stand-up's selection lists. An id that is not in
    /// the list selects the current iteration (the one whose dates hold today) or else the first
    /// entry.
    /// </summary>
    public class DailyFilterService
    {
        private readonly IIterationDao iterationDao;
        private readonly IAreaDao areaDao;

        public DailyFilterService(IIterationDao iterationDao, IAreaDao areaDao)
        {
            this.iterationDao = iterationDao;
            this.areaDao = areaDao;
        }

        public SelectionList GetIterations(string projectName, Guid teamId, int selectedIterationId)
        {
            var iterations = iterationDao.GetTeamIterations(projectName, teamId, false).ToList();
            // The order of choice is the given id, then the iteration running today, then the
            // first entry. An id the team does not have falls through to the next choice.
            var selected = iterations.FirstOrDefault(i => i.Id == selectedIterationId)
                ?? iterations.FirstOrDefault(IsCurrent)
                ?? iterations.FirstOrDefault();

            return new SelectionList
            {
                Selection = selected == null ? null : selected.ToSelectionListModel(),
                List = iterations.ToSelectionListModels().ToList()
            };
        }

        public SelectionList GetAreas(string projectName, Guid teamId, int selectedAreaId)
        {
            var areas = areaDao.GetTeamAreasByProjectName(projectName, teamId, false).ToList();
            // Areas have no dates, so there is no current-area step.
            var selected = areas.FirstOrDefault(a => a.Id == selectedAreaId) ?? areas.FirstOrDefault();

            return new SelectionList
            {
                Selection = selected == null ? null : selected.ToSelectionListModel(),
                List = areas.ToSelectionListModels().ToList()
            };
        }

        private static bool IsCurrent(Iteration iteration)
        {
            // DateTime.Today is the server's local date.
            var today = DateTime.Today;
            // An iteration missing either date is never current. Comparing whole dates makes both
            // ends inclusive, so an iteration ending today counts for the whole day.
            return iteration.StartDate.HasValue && iteration.EndDate.HasValue
                && iteration.StartDate.Value.Date <= today && today <= iteration.EndDate.Value.Date;
        }
    }
}
