// Stand-in for Microsoft.Web.Administration: the application pools of the machine's IIS, read from
// its applicationHost.config (none where IIS is not installed).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Web.Administration
{
    public class ServerManager
    {
        public ServerManager()
        {
            string windows = Environment.GetEnvironmentVariable("windir") ?? string.Empty;
            string config = Path.Combine(windows, "system32", "inetsrv", "config", "applicationHost.config");
            ApplicationPools = File.Exists(config)
                ? XDocument.Load(config).Descendants("applicationPools").Elements("add").Select(ApplicationPool.Read).ToList()
                : new List<ApplicationPool>();
        }

        public IList<ApplicationPool> ApplicationPools { get; }
    }

    public class ApplicationPool
    {
        public string Name { get; private set; }

        public ApplicationPoolProcessModel ProcessModel { get; private set; }

        internal static ApplicationPool Read(XElement element)
        {
            XElement model = element.Element("processModel");
            // A pool without its own processModel gets ApplicationPoolIdentity here; the real
            // library falls back to applicationPoolDefaults instead.
            string identity = (string)model?.Attribute("identityType") ?? nameof(ProcessModelIdentityType.ApplicationPoolIdentity);
            return new ApplicationPool
            {
                Name = (string)element.Attribute("name"),
                ProcessModel = new ApplicationPoolProcessModel
                {
                    IdentityType = (ProcessModelIdentityType)Enum.Parse(typeof(ProcessModelIdentityType), identity, true),
                    UserName = (string)model?.Attribute("userName")
                }
            };
        }
    }

    public class ApplicationPoolProcessModel
    {
        public ProcessModelIdentityType IdentityType { get; set; }

        public string UserName { get; set; }
    }

    public enum ProcessModelIdentityType
    {
        LocalSystem,
        LocalService,
        NetworkService,
        SpecificUser,
        ApplicationPoolIdentity
    }
}
