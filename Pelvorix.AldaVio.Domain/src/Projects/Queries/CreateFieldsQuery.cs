/*
 * Adds a field to a process definition by posting its name, reference id and type as JSON to the
 * process fields endpoint of the collection.
 */
using Pelvorix.AldaVio.Domain.Core.Tfs;
using System;

namespace Pelvorix.AldaVio.Domain.Projects.Queries
{
	public class CreateFieldsQuery : Query
	{
		public CreateFieldsQuery(IWorkItemStoreProvider workItemStoreProvider) : base(workItemStoreProvider)
		{
		}

		/// <summary>
		/// Post throws on a non-success status, so a rejected field surfaces as an exception rather
		/// than a return value.
		/// </summary>
		public void CreateFields(string processId, string referenceName, string name, string fieldType)
		{
			// POST
			//		https://dev.azure.com/{organization}/_apis/work/processdefinitions/{processId}/fields?api-version={version}
			// BODY
			//  {
			//		  "name": "Number 01",
			//		  "id": "Custom.Number01",
			//		  "type": "Integer"
			//	}

			Post(GetUrl(processId), new CreateFieldsRequestBody { Id = referenceName, Name = name, Type = fieldType });
		}

		private string GetUrl(string processId)
		{
			return UrlBuilder.Combine(BaseUrl, $"_apis/work/processdefinitions/{processId}/fields?api-version=4.1-preview.1");
		}

		/// <summary>
		/// JsonProperty attributes give the lowercase keys name, id and type that the endpoint
		/// expects.
		/// </summary>
		private class CreateFieldsRequestBody
		{
			[Newtonsoft.Json.JsonProperty("name")]
			public string Name { get; set; }

			[Newtonsoft.Json.JsonProperty("id")]
			public string Id { get; set; }

			[Newtonsoft.Json.JsonProperty("type")]
			public string Type { get; set; }
		}
	}
}
