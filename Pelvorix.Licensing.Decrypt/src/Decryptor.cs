/*
 * Base64-decodes a license string, parses it as XML, and returns it only if the authenticator
 * accepts it; otherwise throws.
 */
using System;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using Pelvorix.Licensing.Authentication;

namespace Pelvorix.Licensing.Decrypt
{
    public class Decryptor
    {
        private Authenticator authenticator;

        public Decryptor(Authenticator authenticator)
        {
            this.authenticator = authenticator;
        }

        public XmlDocument Decrypt(string data)
        {
            XmlDocument licenseData = new XmlDocument();
            // A null resolver keeps external entities and DTDs in the payload from being fetched.
            licenseData.XmlResolver = null;
            // Non-ASCII bytes decode as '?'; bad Base64 or XML throws before verification.
            licenseData.LoadXml(Encoding.ASCII.GetString(Convert.FromBase64String(data)));
            
            if (authenticator.Verify(licenseData, true))
            {
                return licenseData;
            }
            else
            {
                throw new ArgumentException("Signature could not be verified.", "data");
            }
        }
    }
}
