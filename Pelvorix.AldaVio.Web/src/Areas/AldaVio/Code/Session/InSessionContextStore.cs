/*
 * Keeps context values in the ASP.NET session of the current request, so every member needs
 * HttpContext.Current with session state enabled.
 */
using Pelvorix.AldaVio.Domain.Models.Context;
using System;
using System.Web;
using System.Web.SessionState;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Session
{
    public class InSessionContextStore : IContextStore
    {
        private static HttpSessionState Session
        {
            get { return HttpContext.Current.Session; }
        }

        public bool IsExpired { get { return Session.IsNewSession; } }

        public void SetProperty(string key, object value)
        {
            Session[key] = value;
        }

        public T GetProperty<T>(string key)
        {
            var value = Session[key];

            if (value == null) return default(T);

            try
            {
                // IConvertible values are converted, e.g. a stored string "42" read as int gives
                // 42; with no conversion, a plain cast is tried, which works only if the value
                // already is a T. FormatException still propagates.
                return (T)Convert.ChangeType(value, typeof(T));
            }
            catch (InvalidCastException)
            {
                return (T)value;
            }
        }

        public T GetObjectProperty<T>(string key) where T : class
        {
            return Session[key] as T;
        }
    }
}
