/*
 * Init runs the Bootstrapper's registration on each call and ignores the application argument.
 */
using System.Web;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Installers;

namespace Pelvorix.AldaVio.Web.Classes.WebRuntime
{
    public class ContainerService : IWebApplicationService
    {
        public void Init(HttpApplication context)
        {
            new Bootstrapper().Register();
        }
    }
}
