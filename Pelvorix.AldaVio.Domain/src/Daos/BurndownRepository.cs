namespace Pelvorix.AldaVio.Domain.Daos
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Microsoft.TeamFoundation.WorkItemTracking.Client;
	using Pelvorix.AldaVio.Domain.Daos.Wiql;
	using Pelvorix.AldaVio.Domain.Models.Context;
	using Pelvorix.AldaVio.Domain.Projects;
	using Pelvorix.AldaVio.Domain.Repositories;
	using ITeamConfigurationService = Pelvorix.AldaVio.Domain.Services.Team.ITeamConfigurationService;

	/// <summary>
	/// Reads the work items of an iteration as they stood at the end of each working day of the
	/// iteration; days still to come have no items.
	/// </summary>
	public class BurndownRepository : AbstractDao, IBurndownRepository
	{
		private readonly IBacklogRepository backlogRepository;
		private readonly IProjectDao projectDao;
		private readonly ITeamConfigurationService teamConfigurationService;
		private readonly IWorkItemDao workItemDao;

		public BurndownRepository(IApplicationContext applicationContext, IBacklogRepository backlogRepository, IProjectDao projectDao, ITeamConfigurationService teamConfigurationService, IWorkItemDao workItemDao)
			: base(applicationContext)
		{
			this.backlogRepository = backlogRepository;
			this.projectDao = projectDao;
			this.teamConfigurationService = teamConfigurationService;
			this.workItemDao = workItemDao;
		}

		/// <summary>
		/// Each date appears once, so no entry is overwritten. Days still to come map to null.
		/// </summary>
		public IDictionary<DateTime, WorkItemCollection> GetBurndownData(IProject project, string teamId, bool ignoreTeamClassification, int backlogId, int areaId)
		{
			var data = new Dictionary<DateTime, WorkItemCollection>();
			LoadBurndownData(project, teamId, ignoreTeamClassification, backlogId, areaId, (date, workItems) => data[date] = workItems);
			return data;
		}

		/// <summary>
		/// Throws InvalidOperationException when the iteration has no start and end dates.
		/// </summary>
		public void LoadBurndownData(IProject project, string teamId, bool ignoreTeamClassification, int backlogId, int areaId, Action<DateTime, WorkItemCollection> process, bool calculateFirstDayOnly = false)
		{
			var backlog = backlogRepository.GetBacklog(project, backlogId);
			// Without both dates there is no day range to walk.
			if (!backlog.StartDate.HasValue || !backlog.EndDate.HasValue)
				throw new InvalidOperationException("The iteration " + backlog.Name + " has no start and end dates.");

			// The query text is built once; only its as-of date changes from day to day.
			var queryBuilder = CreateQueryBuilder(project, teamId, ignoreTeamClassification, backlogId, areaId);
			// The start date is read whatever its weekday; later dates come from NextWeekDay. An
			// end before the start reads nothing.
			for (var date = backlog.StartDate.Value.Date; date <= backlog.EndDate.Value.Date; date = date.NextWeekDay())
			{
				// Today is read as it is now; earlier days as they were at the end of the day.
				var workItems = date > DateTime.Today
					? null
					: new Query(WorkItemStore, queryBuilder.FormatQuery(date == DateTime.Today ? (DateTime?)null : date.EndOfDay())).RunQuery();
				process(date, workItems);
				// With calculateFirstDayOnly set, only the start date is processed. If it lies in
				// the future, its items are null.
				if (calculateFirstDayOnly)
					break;
			}
		}

		private BurndownQueryBuilder CreateQueryBuilder(IProject project, string teamId, bool ignoreTeamClassification, int backlogId, int areaId)
		{
			var tfsProject = projectDao.GetProject(project.Id);
			// Ignoring the team classification passes empty id lists in place of the team's
			// iterations and areas.
			var teamIterationIds = ignoreTeamClassification ? Enumerable.Empty<int>() : teamConfigurationService.FindTeamIterationIds(tfsProject, teamId).ToList();
			var teamAreaIds = ignoreTeamClassification ? new List<int>() : teamConfigurationService.FindTeamAreaIds(tfsProject, teamId, false);
			// Without a team field configuration, both the field name and the team value are
			// passed as null.
			var teamFieldReferenceName = project.TeamFieldConfiguration == null ? null : project.TeamFieldConfiguration.ReferenceName;
			return new BurndownQueryBuilder(
				workItemDao.GetNodePath(project.Id, backlogId),
				workItemDao.GetNodePath(project.Id, areaId),
				project.AldaVioConfiguration.Features.Statistics.WorkRemainingField.ReferenceName,
				project.GetVisibleWorkItemTypes(),
				project.AldaVioConfiguration.Features.CloakedState.Value,
				teamIterationIds,
				teamAreaIds,
				null,
				teamFieldReferenceName,
				teamFieldReferenceName == null ? null : ApplicationContext.Project.TeamField);
		}
	}
}
