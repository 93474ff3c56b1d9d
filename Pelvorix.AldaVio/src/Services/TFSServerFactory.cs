/*
 * Holds one process-wide authenticated connection to a Team Foundation Server project collection.
 * The connection is created on the first InitializeTFSConnection call, with a credentials provider
 * that supplies the given user name and password. Later calls do nothing, even with different
 * arguments, so the first server and account stay in use.
 */
using System;
using System.Net;
using Microsoft.TeamFoundation.Client;
using Pelvorix.AldaVio.Exceptions;


namespace Pelvorix.AldaVio.Services
{
    public static class TFSServerFactory
    {
        public static TfsTeamProjectCollection TeamProjectCollection { get; private set; }

        public static void InitializeTFSConnection(string serverUrl, string username, string password)
        {
            // The property is set only after Authenticate returns, so if authentication throws it
            // stays null and a later call tries again.
            if (TeamProjectCollection == null)
            {
                var aldaVioCredentialProvider = new AldaVioCredentialProvider(username, password);
                var collection = TfsTeamProjectCollectionFactory.GetTeamProjectCollection(new Uri(serverUrl), aldaVioCredentialProvider);
                collection.Authenticate();
                TeamProjectCollection = collection;
            }
        }
    }

    class AldaVioCredentialProvider : ICredentialsProvider
    {
        private readonly string userName;
        private readonly string passWord;

        public AldaVioCredentialProvider(string uName, string uPassword)
        {
            userName = uName;
            passWord = uPassword;
        }

        /// <summary>
        /// Ignores the URI and the failed credentials and returns the same user name and password
        /// every time.
        /// </summary>
        public ICredentials GetCredentials(Uri uri, ICredentials failedCredentials)
        {
            return new NetworkCredential(userName, passWord);
        }

        public void NotifyCredentialsAuthenticated(Uri uri)
        {
        }
    }
}
