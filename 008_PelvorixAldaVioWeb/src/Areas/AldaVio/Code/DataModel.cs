using System.Web.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code
{
    public static class DataModel
    {
        /// <summary>
        /// Produces JSON as raw HTML so a view can assign it to a script variable; the output is
        /// not HTML-encoded.
        /// </summary>
        public static MvcHtmlString ToJavascriptVariable(this HtmlHelper htmlHelper, object data,
            bool useCamelCase = false)
        {
            string serializedData;

            if (useCamelCase)
            {
                // Camel-case mode renames properties, e.g. ProjectGuid becomes projectGuid, so
                // page script must use the matching names.
                var serializerSettings = new JsonSerializerSettings
                {
                    ContractResolver = new CamelCasePropertyNamesContractResolver(),
                    Converters = { new JavaScriptDateTimeConverter() },
                };
                
                serializedData = JsonConvert.SerializeObject(data, Formatting.Indented, serializerSettings);
            }
            else
            {
                serializedData = JsonConvert.SerializeObject(data, Formatting.Indented,
                    new JsonConverter[]{new JavaScriptDateTimeConverter()});
            }

            return MvcHtmlString.Create(serializedData);
        }
    }
}
