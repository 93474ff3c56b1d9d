using System;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace Pelvorix.Licensing.Authentication
{
	/// <summary>
	/// Class for license authentication. This class support signing and verifying license data.
	/// </summary>
	public class Authenticator
	{
        // Key pair.
        private RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();

        /// <summary>
        /// Just an empty constructor.
        /// </summary>
        public Authenticator()
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="Pelvorix.Licensing.Authentication.Authenticator"/> class.
        /// </summary>
        /// <param name="keyInfoXml">Key info for the key generation.</param>
        public Authenticator(string keyInfoXml)
		{
            // Loading a public-only key is enough for Verify, but Sign needs the private
            // parameters.
            rsa.FromXmlString(keyInfoXml);
		}

        /// <summary>
        /// Exports the key info. This function can be used for generating a new key pair.
        /// </summary>
        /// <param name="includePrivateParameters">Indicates whether the private key should be included.</param>
        public string ExportKeyInfo(bool includePrivateParameters)
		{
            // Passing false gives the public key to ship for verification; passing true includes
            // the private key needed for signing.
            return rsa.ToXmlString(includePrivateParameters);

		}

        /// <summary>
        /// This function signs the specified document.
        /// </summary>
        /// <remarks>The document will be changed. This function signs the document with the
        /// private key and adds an additional element that contains the signature.</remarks>
        /// <param name="document">The document that will be signed.</param>
        public void Sign(XmlDocument document)
        {
            // Create signer object.
            SignedXml signer = new SignedXml(document);
            // Set signing key.
            signer.SigningKey = rsa;
            // Add reference.
            signer.AddReference(CreateReference());
            // Compute signature.
            signer.ComputeSignature();
            // Add signature.
            document.DocumentElement.AppendChild(document.ImportNode(signer.GetXml(), true));
        }

        /// <summary>
        /// This function verifies if the specified document contains a valid signature.
        /// </summary>
        /// <remarks>If the document is valid this function can in addition remove the signature element. </remarks>
        /// <param name="document">The document that has to be verified.</param>
        /// <param name="removeSignature">if set to <c>true</c>, the signature element is
        /// removed after the signature check.</param>
        public bool Verify(XmlDocument document, bool removeSignature)
        {
            // Extract signature object.
            SignedXml verifier = ExtractSignature(document);
            // Check signature.
            bool valid = verifier.CheckSignature(rsa);
            
            // If the document is authentificated then the signature can be removed.
            if (valid && removeSignature)
            {
                // The signature is removed only after a successful check; a failed document keeps
                // its signature.
                RemoveSignature(document);
            }
            // A missing or duplicate signature throws from ExtractSignature instead of returning
            // false.
            return valid;
        }

		/// <summary>
		/// This function extracts the signature out of the document. This must be done before the signature check.
		/// </summary>
		/// <remarks>This function throws an exception, if there is no signature in the
		/// document or if there is more than one signature in the document.</remarks>
		/// <param name="document">The document containing a signature.</param>
        private SignedXml ExtractSignature(XmlDocument document)
		{
            // The SignedXml is bound to the whole document so the empty reference Uri resolves
            // against it.
            SignedXml signature = new SignedXml(document);
			XmlNodeList elementList = document.GetElementsByTagName("Signature");
			if ( elementList.Count <= 0 )
			{
				throw new CryptographicException("Signature extraction failed: No signature was found in the document.");
			}
			// Only one Signature element is accepted; a second one would leave it unclear which
			// signature covers the licence.
			if ( elementList.Count >= 2 )
			{
				throw new CryptographicException("Signature extraction failed: More that one signature was found for the document.");
			}

            // GetElementsByTagName matches by qualified name, so only an unprefixed Signature
            // element is found here.
            signature.LoadXml((XmlElement)elementList[0]);
			return signature;
		}


		/// <summary>
		/// remove the signature element from the document.
		/// </summary>
		/// <param name="document">The document containing a signature.</param>
        private void RemoveSignature(XmlDocument document)
		{
			// Runs only after ExtractSignature has confirmed exactly one Signature element, so
			// index 0 exists.
			XmlNodeList elementList = document.GetElementsByTagName("Signature");
			
			// Remove the signature element from the document.
			elementList[0].ParentNode.RemoveChild(elementList[0]);
		}
        
        /// <summary>
        /// Creates a new signing reference. This function specify which data will be signed.
        /// </summary>
        /// <returns>Returns a reference to the to-be-signed data.</returns>
        private Reference CreateReference()
		{
            Reference reference = new Reference();
			// An empty Uri references the whole document, so the signature covers every element of
			// the licence.
			reference.Uri = "";
            // The enveloped transform drops the Signature element itself before hashing; without
            // it the appended signature would alter the signed content and every check would fail.
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
			return reference;
		}
	}
}
