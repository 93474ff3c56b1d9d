namespace Pelvorix.AldaVio.Domain.Daos
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Microsoft.TeamFoundation.WorkItemTracking.Client;
	using Pelvorix.AldaVio.Domain.Models.Context;

	/// <summary>
	/// Reads the team projects of the collection from the work item store of the current context.
	/// </summary>
	public class ProjectDao : AbstractDao, IProjectDao
	{
		public ProjectDao(IApplicationContext applicationContext) : base(applicationContext)
		{
		}

		public Project GetProject(int projectId)
		{
			// Looks up by numeric id; the guid overload below scans the list instead.
			return WorkItemStore.Projects.GetById(projectId);
		}

		public Project GetProject(string name)
		{
			return WorkItemStore.Projects[name];
		}

		public Project GetProject(Guid projectGuid)
		{
			// Scans every project of the store. An unknown guid throws ArgumentException instead
			// of returning null.
			var project = GetProjects().FirstOrDefault(p => p.Guid == projectGuid);
			if (project == null)
				throw new ArgumentException("No project has the id " + projectGuid + ".", "projectGuid");
			return project;
		}

		public IEnumerable<Project> GetProjects()
		{
			return WorkItemStore.Projects.Cast<Project>();
		}

		public string GetCurrentUserFullName()
		{
			return WorkItemStore.TeamProjectCollection.AuthorizedIdentity.DisplayName;
		}
	}
}
