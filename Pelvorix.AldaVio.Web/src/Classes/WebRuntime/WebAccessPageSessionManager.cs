/*
 * Gives the code of each request access to the current handler as an ITfsConnectionProvider. A
 * weak reference to the handler is stored per thread before the handler runs and cleared after it
 * finishes.
 */
using Microsoft.TeamFoundation.WebAccess;
using System;
using System.Web;

namespace Pelvorix.AldaVio.Web.Classes.WebRuntime
{
    internal class WebAccessPageSessionManager : IWebApplicationService
    {
        /// <summary>
        /// ThreadStatic gives each thread its own reference, so Current only works on the thread
        /// that runs the request handler.
        /// </summary>
        [ThreadStatic]
        private static WeakReference currentThreadServerRerence;

        public void Init(HttpApplication context)
        {
            // Hook up before RequestHandlerExecute, to gather the pageContext
            context.PreRequestHandlerExecute += InitializeRequestSession;
            context.PostRequestHandlerExecute += ReleaseRequestSession;
        }

        static private void ReleaseRequestSession(object sender, EventArgs e)
        {
            currentThreadServerRerence = null;
        }

        static private void InitializeRequestSession(object sender, EventArgs e)
        {
            var context = ((HttpApplication)sender).Context;
            // If the handler does not implement ITfsConnectionProvider, the stored target is null
            // and Current returns null.
            currentThreadServerRerence = new WeakReference(context.Handler as ITfsConnectionProvider);
        }

        /// <summary>
        /// This may only be read between the two hooks. After the release step the field is null,
        /// and reading Target throws a NullReferenceException.
        /// </summary>
        static public ITfsConnectionProvider Current { get { return currentThreadServerRerence.Target as ITfsConnectionProvider; } }
    }
}
