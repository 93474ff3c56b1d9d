/*
 * Holds the board's Licensing object in application state, shared by all requests. The static
 * Instance creates and stores a fresh Licensing when the class is first touched, which needs
 * HttpContext.Current, so it must happen during a request.
 */
using Pelvorix.AldaVio.Web.Classes.License;
using System.Web;

namespace Pelvorix.AldaVio.Web.Classes
{
    public class LicenseAccessors
    {
        public static LicenseAccessors Instance = new LicenseAccessors();

        public Licensing Licensing
        {
            get
            {
                return (Licensing)this.Application["Licensing"];
            }
            set
            {
                this.Application["Licensing"] = value;
            }
        }

        private LicenseAccessors()
        {
            this.Licensing = new Licensing();
        }

        private HttpApplicationState Application
        {
            get
            {
                return HttpContext.Current.Application;
            }
        }
    }
}
