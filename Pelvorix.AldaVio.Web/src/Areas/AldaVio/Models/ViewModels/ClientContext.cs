using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels
{
    /// <summary>
    /// Data handed to client-side scripts: a model, localized strings and action URLs by name.
    /// </summary>
    public class ClientContext
    {
        public object Model { get; set; }

        public Dictionary<string, string> Resources { get; set; }

        public Dictionary<string, string> Actions { get; set; }
    }
}
