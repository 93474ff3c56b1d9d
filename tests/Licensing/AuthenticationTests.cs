using System;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Pelvorix.Licensing.Authentication;
using Pelvorix.Licensing.Decrypt;
using Xunit;

namespace Pelvorix.AldaVio.Tests.Licensing
{
    public class AuthenticationTests
    {
        private static XmlDocument Document(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc;
        }

        /// <summary>
        /// Signs the document in place and returns the same instance.
        /// </summary>
        private static XmlDocument Signed(Authenticator signer)
        {
            XmlDocument doc = Document("<productLicense><holderName>Test holder</holderName></productLicense>");
            signer.Sign(doc);
            return doc;
        }

        [Fact]
        public void SignedDocumentVerifiesWithThePublicKeyAndLosesItsSignature()
        {
            var signer = new Authenticator();
            XmlDocument doc = Signed(signer);
            // The verifier is built only from the key info exported with false, the public part
            // the test name refers to.
            var verifier = new Authenticator(signer.ExportKeyInfo(false));

            // A successful Verify with true strips the Signature element from the document.
            Assert.True(verifier.Verify(doc, true));
            Assert.Equal(0, doc.GetElementsByTagName("Signature").Count);
        }

        [Fact]
        public void TamperedDocumentIsRefused()
        {
            var signer = new Authenticator();
            XmlDocument doc = Signed(signer);
            // Changed after signing, so the digest no longer matches.
            doc.DocumentElement["holderName"].InnerText = "Someone else";

            Assert.False(new Authenticator(signer.ExportKeyInfo(false)).Verify(doc, true));
            // On failure the signature stays in the document.
            Assert.Equal(1, doc.GetElementsByTagName("Signature").Count);
        }

        [Fact]
        public void DocumentWithNoSignatureOrTwoThrows()
        {
            var signer = new Authenticator();
            // A document with no Signature element throws rather than returning false.
            Assert.Throws<CryptographicException>(() => signer.Verify(Document("<a/>"), false));

            XmlDocument doc = Signed(signer);
            // Signing a second time leaves two Signature elements, which also throws.
            signer.Sign(doc);
            Assert.Throws<CryptographicException>(() => signer.Verify(doc, false));
        }

        [Fact]
        public void DecryptorReturnsOnlyDocumentsSignedWithItsKey()
        {
            var signer = new Authenticator();
            // Decrypt takes the same Base64-of-ASCII form used for licence keys.
            string data = Convert.ToBase64String(Encoding.ASCII.GetBytes(Signed(signer).OuterXml));

            XmlDocument result = new Decryptor(new Authenticator(signer.ExportKeyInfo(false))).Decrypt(data);
            Assert.Equal("Test holder", result.DocumentElement["holderName"].InnerText);

            var other = new Decryptor(new Authenticator(new Authenticator().ExportKeyInfo(false)));
            // A document signed with another key makes Decrypt throw ArgumentException rather than
            // return null.
            Assert.Throws<ArgumentException>(() => other.Decrypt(data));
        }
    }
}
