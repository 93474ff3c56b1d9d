/*
 * Wraps a TFS work item tracking project in the domain Project type, passing along the
 * configuration and store provider.
 */
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Core.Tfs;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services.Configuration;

namespace Pelvorix.AldaVio.Domain.Mappers
{
	public static class ProjectMapper
	{
		public static IProject GetProject(Microsoft.TeamFoundation.WorkItemTracking.Client.Project tfsProject, AldaVioConfiguration aldaVioConfiguration, IWorkItemStoreProvider workItemStoreProvider)
		{
			// Creates a new wrapper on each call; no instances are cached.
			return new Pelvorix.AldaVio.Domain.Projects.Project(tfsProject, aldaVioConfiguration, workItemStoreProvider);
		}
	}
}
