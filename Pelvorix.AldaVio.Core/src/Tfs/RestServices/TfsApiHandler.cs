using System.Net.Http;
using Newtonsoft.Json;

namespace Pelvorix.AldaVio.Core.Tfs.RestServices
{
    /// <summary>
    /// Calls the collection's REST services with the Windows credentials of the current process.
    /// </summary>
    public static class TfsApiHandler
    {
        /// <summary>
        /// Gets the url and reads the JSON answer; an answer that is not a success status, such
        /// as 404 for something not installed, gives default(T). Blocks until the answer is read.
        /// </summary>
        public static T CallSync<T>(string url)
        {
            using (var client = new HttpClient(new HttpClientHandler { UseDefaultCredentials = true }))
            using (var response = client.GetAsync(url).Result)
            {
                if (!response.IsSuccessStatusCode) return default(T);
                return JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result);
            }
        }
    }
}
