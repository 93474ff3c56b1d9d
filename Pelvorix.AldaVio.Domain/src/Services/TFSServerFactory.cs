/*
 * Opens one authenticated TFS team project collection from a server URL, user name and password,
 * and keeps it in a static property for the whole process; the credential provider hands those
 * stored values to the client library when it asks for credentials.
 */
using System;
using System.Net;
using Microsoft.TeamFoundation.Client;

namespace Pelvorix.AldaVio.Domain.Services
{
    public static class TFSServerFactory
    {
        public static TfsTeamProjectCollection TeamProjectCollection { get; private set; }

        public static void InitializeTFSConnection(string serverUrl, string username, string password)
        {
            // Only the first successful call connects; later calls keep the existing collection
            // and ignore their arguments.
            if (TeamProjectCollection == null)
            {
                AldaVioCredentialProvider cp = new AldaVioCredentialProvider(username, password);
                TfsTeamProjectCollection collection = TfsTeamProjectCollectionFactory.GetTeamProjectCollection(new Uri(serverUrl), cp);
                // If Authenticate throws, the property stays null, so a later call can try again.
                collection.Authenticate();
                TeamProjectCollection = collection;
            }
        }
    }

    internal class AldaVioCredentialProvider : ICredentialsProvider
    {
        private readonly string userName;
        private readonly string passWord;

        public AldaVioCredentialProvider(string uName, string uPassword)
        {
            userName = uName;
            passWord = uPassword;
        }

        public ICredentials GetCredentials(Uri uri, ICredentials failedCredentials)
        {
            return new NetworkCredential(userName, passWord);
        }

        public void NotifyCredentialsAuthenticated(Uri uri)
        {
        }
    }
}
