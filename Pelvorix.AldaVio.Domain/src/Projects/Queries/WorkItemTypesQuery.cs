/*
 * Lists the work item types of a process by id, unwrapping the value array of the JSON response.
 */
using Microsoft.TeamFoundation.WorkItemTracking.Process.WebApi.Models;
using Pelvorix.AldaVio.Domain.Core.Tfs;

namespace Pelvorix.AldaVio.Domain.Projects.Queries
{
	public class WorkItemTypesQuery : Query
	{
		public WorkItemTypesQuery(IWorkItemStoreProvider workItemStoreProvider) : base(workItemStoreProvider)
		{
		}

		public ProcessWorkItemType[] GetWorkItemTypes(string processId)
		{
			var workItemTypeResult = Get<WorkItemTypeResult>(GetUrl(processId));
			return workItemTypeResult.Value;
		}

		private string GetUrl(string processId)
		{
			return UrlBuilder.Combine(BaseUrl, $"/_apis/work/processes/{processId}/workitemtypes?api-version=5.0-preview.2");
		}

		/// <summary>
		/// Envelope for the response, whose items arrive under the value key; Value stays null if
		/// that key is absent.
		/// </summary>
		private class WorkItemTypeResult
		{
			[Newtonsoft.Json.JsonProperty("value")]
			public ProcessWorkItemType[] Value { get; set; }
		}
	}
}
