using System.Web.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code
{
    public static class DataModel
    {
        /// <summary>
        /// Produces JSON as raw HTML so a view can assign it to a script variable; HTML characters
        /// in strings are written as \u escapes, so a string cannot end the script block.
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
                    StringEscapeHandling = StringEscapeHandling.EscapeHtml,
                };
                
                serializedData = JsonConvert.SerializeObject(data, Formatting.Indented, serializerSettings);
            }
            else
            {
                serializedData = JsonConvert.SerializeObject(data, Formatting.Indented,
                    new JsonSerializerSettings
                    {
                        Converters = { new JavaScriptDateTimeConverter() },
                        StringEscapeHandling = StringEscapeHandling.EscapeHtml,
                    });
            }

            return MvcHtmlString.Create(serializedData);
        }
    }
}
