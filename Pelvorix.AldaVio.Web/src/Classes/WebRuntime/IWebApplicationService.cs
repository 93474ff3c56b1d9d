using System.Web;

namespace Pelvorix.AldaVio.Web.Classes.WebRuntime
{
    /// <summary>
    /// A service that the start-up module sets up for the web application.
    /// </summary>
    public interface IWebApplicationService
    {
        void Init(HttpApplication context);
    }
}
