/*
 * Reads a project's properties from the collection and returns the value of its
 * System.ProcessTemplateType property as the process id.
 */
using Microsoft.TeamFoundation.Server;
using Pelvorix.AldaVio.Domain.Core.Tfs;
using System;
using System.Linq;

namespace Pelvorix.AldaVio.Domain.Projects.Queries
{
	public class GetProcessIdQuery : Query
	{
		public GetProcessIdQuery(IWorkItemStoreProvider workItemStoreProvider) : base(workItemStoreProvider)
		{
		}

		public string GetProcessId(Guid projectId)
		{
			var projectPropertiesResult = Get<ProjectPropertiesResult>(GetUrl(projectId));
			// First throws InvalidOperationException when no property has that name.
			return projectPropertiesResult.Value.First(p => p.Name == "System.ProcessTemplateType").Value;
		}

		private string GetUrl(Guid projectId)
		{
			return UrlBuilder.Combine(BaseUrl, $"/_apis/projects/{projectId.ToString()}/properties");
		}

		private class ProjectPropertiesResult
		{
			[Newtonsoft.Json.JsonProperty("value")]
			public ProjectProperty[] Value { get; set; }
		}
	}
}
