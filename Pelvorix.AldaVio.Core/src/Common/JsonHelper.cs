/*
 * Static wrappers around Newtonsoft.Json's JsonConvert with default settings, turning objects into
 * JSON strings and back.
 */
namespace Pelvorix.AldaVio.Core.Common
{
    using Newtonsoft.Json;

    public class JsonHelper
    {
        public static T Deserialize<T>(string objectString)
        {
            return JsonConvert.DeserializeObject<T>(objectString);
        }

        public static string Serialize(object instance)
        {
            return JsonConvert.SerializeObject(instance);
        }
    }
}
