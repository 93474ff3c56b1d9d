/*
 * Base class for the REST queries: requests go to the URL of the collection returned by the work
 * item store provider, authenticate with the default credentials of the running process, and map
 * JSON with Json.NET. Every call creates and disposes its own HttpClient and blocks on the async
 * result. Subclasses build a URL with UrlBuilder.Combine(BaseUrl, ...) and call Get or Post.
 */
using Newtonsoft.Json;
using System.IO;
using Microsoft.TeamFoundation.Client;
using Pelvorix.AldaVio.Domain.Core.Tfs;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization.Json;

namespace Pelvorix.AldaVio.Domain.Projects.Queries
{
	public class Query
	{
		private readonly IWorkItemStoreProvider workItemStoreProvider;

		public Query(IWorkItemStoreProvider workItemStoreProvider)
		{
			this.workItemStoreProvider = workItemStoreProvider;
		}

		/// <summary>
		/// Opens a collection connection on every read and uses the collection's Name as the base
		/// address.
		/// </summary>
		protected string BaseUrl 
		{ 
			get
			{
				var tfsTeamProjectCollection = workItemStoreProvider.ConnectToCollection();
				return tfsTeamProjectCollection.Name;
			}
		}

		protected T Get<T>(string url)
		{
			var response = GetResponse(url);
			return ReadBody<T>(response);
		}

		protected Stream Get(string url)
		{
			var response = GetResponse(url);
			return response.Content.ReadAsStreamAsync().Result;
		}

        protected string GetAsString(string url)
        {
            var response = GetResponse(url);
            return response.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// GetAsync buffers the whole body by default, so the content can still be read after the
        /// client is disposed here. No status check is made, so a non-success response body reaches
        /// the caller too.
        /// </summary>
        private HttpResponseMessage GetResponse(string url)
		{
			using (var client = GetClient())
			{
				return client.GetAsync(url).Result;
			}
		}

		/// <summary>
		/// Reads the response into a JObject and discards it; only the status check in
		/// Post&lt;T&gt; matters.
		/// </summary>
		protected void Post(string url, object body)
		{
			Post<Newtonsoft.Json.Linq.JObject>(url, body);
		}

		protected T Post<T>(string url, object body)
		{
			using (var client = GetClient())
			{
				var requestMessage = new HttpRequestMessage(HttpMethod.Post, url)
				{
					Content = new StringContent(JsonConvert.SerializeObject(body))
				};

				requestMessage.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
				var responseMessage = client.SendAsync(requestMessage).Result;
				// A non-success status code throws instead of being deserialized as T.
				responseMessage.EnsureSuccessStatusCode();
				return ReadBody<T>(responseMessage);
			}
		}

		/// <summary>
		/// UseDefaultCredentials sends the Windows credentials of the current process identity.
		/// </summary>
		private HttpClient GetClient()
		{
			return new HttpClient(new HttpClientHandler
			{
				UseDefaultCredentials = true,
			});
		}

		private T ReadBody<T>(HttpResponseMessage responseMessage)
		{
			var responseBody = responseMessage.Content.ReadAsStringAsync().Result;
			return JsonConvert.DeserializeObject<T>(responseBody);
		}
	}
}
