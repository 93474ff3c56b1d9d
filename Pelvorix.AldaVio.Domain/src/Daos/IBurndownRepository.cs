/*
 * Reads burndown data for a project, team, backlog and area, as work item collections keyed by
 * date. GetBurndownData returns them all at once.
 */
namespace Pelvorix.AldaVio.Domain.Daos
{
	using System;
	using System.Collections.Generic;
	using Microsoft.TeamFoundation.WorkItemTracking.Client;
	using Pelvorix.AldaVio.Domain.Projects;

	public interface IBurndownRepository
	{
		IDictionary<DateTime, WorkItemCollection> GetBurndownData(IProject project, string teamId, bool ignoreTeamClassification, int backlogId, int areaId);
		/// <summary>
		/// Hands each date and its collection to the callback instead of returning a dictionary;
		/// calculateFirstDayOnly is false unless given.
		/// </summary>
		void LoadBurndownData(IProject project, string teamId, bool ignoreTeamClassification, int backlogId, int areaId, Action<DateTime, WorkItemCollection> process, bool calculateFirstDayOnly = false);
	}
}
