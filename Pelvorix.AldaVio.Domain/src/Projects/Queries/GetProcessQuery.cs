/*
 * Fetches one process by id from the processes endpoint and deserializes the JSON into
 * ProcessInfo.
 */
using Microsoft.TeamFoundation.WorkItemTracking.Process.WebApi.Models;
using Pelvorix.AldaVio.Domain.Core.Tfs;

namespace Pelvorix.AldaVio.Domain.Projects.Queries
{
	public class GetProcessQuery : Query
	{
		public GetProcessQuery(IWorkItemStoreProvider workItemStoreProvider) : base(workItemStoreProvider)
		{
		}

		/// <summary>
		/// GET calls make no status check, so an error body is deserialized as well.
		/// </summary>
		public ProcessInfo GetProcess(string processId)
		{
			return Get<ProcessInfo>(GetUrl(processId));
		}

		private string GetUrl(string processId)
		{
			return UrlBuilder.Combine(BaseUrl, $"/_apis/work/processes/{processId}?api-version=5.0-preview.2");
		}
	}
}
