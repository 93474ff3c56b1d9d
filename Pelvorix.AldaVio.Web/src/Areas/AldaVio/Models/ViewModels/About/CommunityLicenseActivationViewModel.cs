/*
 * Holds project and team names and converts them to a client context. That context's model carries
 * only an empty Message, with empty resource and action dictionaries, so Project and Team never
 * reach the client through it.
 */
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.About
{
    public class CommunityLicenseActivationViewModel : IClientViewModel
    {
        public string Project { get; set; }

        public string Team { get; set; }

        public ClientContext ToClientContext()
        {
            return new ClientContext
                       {
                           Model = new { Message = string.Empty },
                           Resources = GetResources(),
                           Actions = GetActions()
                       };
        }

        private static Dictionary<string, string> GetResources()
        {
            return new Dictionary<string, string>();
        }

        private Dictionary<string, string> GetActions()
        {
            return new Dictionary<string, string>();
        }
    }
}
