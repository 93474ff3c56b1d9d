using System.Xml;
using Microsoft.TeamFoundation.Framework.Server;
using Pelvorix.Licensing.AldaVio;
using Pelvorix.Licensing.Authentication;
using Pelvorix.Licensing.Decrypt;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Properties;

namespace Pelvorix.AldaVio.Domain.Services.Licensing.Compatibility
{
    /// <summary>
    /// The licence key of the older product format, kept as one server registry value of the
    /// current request's collection.
    /// </summary>
    public class LicenseRegistry : ILicenseRegistry
    {
        private const string LicensePropertyName = "/AldaVio/licensing/license";

        private readonly IContextProvider contextProvider;

        public LicenseRegistry(IContextProvider contextProvider)
        {
            this.contextProvider = contextProvider;
        }

        /// <summary>
        /// Null when no key is stored. The key is checked against the public key before it is
        /// read, so an unsigned or altered key throws.
        /// </summary>
        public License Load()
        {
            string data = Read();
            if (string.IsNullOrEmpty(data))
            {
                return null;
            }

            var decryptor = new Decryptor(new Authenticator(Resources.PublicKey));
            XmlDocument document = decryptor.Decrypt(data);
            return new Serializer().Deserialize(document.OuterXml) as License;
        }

        public string Read()
        {
            IVssRequestContext requestContext = contextProvider.RequestContext;
            return requestContext.GetService<TeamFoundationRegistryService>().GetValue(requestContext, LicensePropertyName);
        }

        public void Delete()
        {
            IVssRequestContext requestContext = contextProvider.RequestContext;
            requestContext.GetService<IVssRegistryService>().DeleteEntries(requestContext, LicensePropertyName);
        }
    }
}
