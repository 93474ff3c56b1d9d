/*
 * Looks up work item tracking projects by numeric id, name or GUID, lists all projects, and
 * reports the current user's full name.
 */
namespace Pelvorix.AldaVio.Domain.Daos
{
	using System.Collections.Generic;
	using Microsoft.TeamFoundation.WorkItemTracking.Client;
	using System;

	public interface IProjectDao
	{
		Project GetProject(int projectId);

		Project GetProject(string name);

		Project GetProject(Guid projectGuid);

		IEnumerable<Project> GetProjects();

		string GetCurrentUserFullName();
	}
}
