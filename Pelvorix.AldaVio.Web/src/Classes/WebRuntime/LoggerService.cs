/*
 * Configures log4net when the web application starts, using the log\log.config file that
 * AldaVioInstallation locates under the application directory.
 */
using System.IO;
using System.Web;
using log4net.Config;
using Pelvorix.AldaVio.Domain.Services.Installation;

namespace Pelvorix.AldaVio.Web.Classes.WebRuntime
{
    class LoggerService : IWebApplicationService
    {
        #region IWebApplicationService Members

        public void Init(HttpApplication context)
        {
            string configFilePath = AldaVioInstallation.FindApplicationDirectory("log\\log.config");
            XmlConfigurator.Configure(new FileInfo(configFilePath));
        }

        #endregion
    }
}
