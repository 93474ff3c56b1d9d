/*
 * Keeps context values in the ASP.NET session, going through HttpContext.Current on every call, so
 * each call needs a current request with session state enabled.
 */
using System;
using System.Web;
using System.Web.SessionState;

namespace Pelvorix.AldaVio.Web.Classes.Session
{
    public class InSessionContextStore : IContextStore
    {
        static HttpSessionState Session { get { return HttpContext.Current.Session; } }

        public bool IsExpired
        {
            // True when the session was created by the current request.
            get { return Session.IsNewSession; }
        }

        public void SetProperty(string key, object value)
        {
            Session[key] = value;
        }

        public T GetProperty<T>(string key)
        {
            var property = Session[key];
            // A missing key gives default(T). Other values go through Convert.ChangeType, so a
            // stored int can be read as long.
            return property == null ? default(T) : (T)Convert.ChangeType(property, typeof(T));
        }

        public T GetObjectProperty<T>(string key) where T : class
        {
            // Unlike GetProperty, no conversion is done. A missing key or a value of another type
            // gives null.
            return Session[key] as T;
        }
    }
}
