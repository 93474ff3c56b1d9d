/*
 * Reads a license file from disk. The text is decrypted with an authenticator built from the
 * embedded public key, and the resulting XML is deserialized into a License object. Any failure is
 * logged and gives null.
 */
using Pelvorix.Licensing.Authentication;
using Pelvorix.Licensing.Decrypt;
using Pelvorix.Licensing.AldaVio;
using Pelvorix.AldaVio.Web.Properties;
using System;
using System.IO;
using Serializer = Pelvorix.Licensing.AldaVio.Serializer;

namespace Pelvorix.AldaVio.Web.Classes.License
{
    public class LicenseFileReader : ILicenseReader
    {
        private readonly string filename;
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger("AldaVioLoggerSpecific");

        public LicenseFileReader(string filename)
        {
            this.filename = filename;
        }

        public Pelvorix.Licensing.AldaVio.License Read()
        {
            try
            {
                // The public key comes from the project resources, and the decryptor uses it
                // through the authenticator.
                var authenticator = new Authenticator(Resources.PublicKey);
                var decryptor = new Decryptor(authenticator);
                var document = decryptor.Decrypt(File.ReadAllText(filename));

                var serializer = new Serializer();
                var o = serializer.Deserialize(document.OuterXml);

                // If the deserialized object is not a License, the as cast returns null, the same
                // result as a failure.
                return o as Pelvorix.Licensing.AldaVio.License;
            }
            catch (Exception e)
            {
                // Every exception is caught here, including a missing file, a failed decryption or
                // malformed XML, so callers have to treat null as "no usable license".
                Logger.Error("Error while reading license file.", e);
            }

            return null;
        }
    }
}
