/*
 * Reads and writes per-project integer settings through the server registry service, each stored
 * under a path built from the setting name. Both public properties route through ReadSetting and
 * WriteSetting. These fetch the request context from the application context on every call, so a
 * live web request context is needed whenever a property is touched. For gives a copy bound to
 * another project that shares the same application context.
 */
using System;
using Microsoft.TeamFoundation.Framework.Server;
using Microsoft.TeamFoundation.Server.WebAccess;

namespace Pelvorix.AldaVio.Domain.Models.Context
{
    public class ProjectSettings
    {
        private const string DashboardSunsetGraphOptionalUpperBoundKey = "dashboardSunsetGraphOptionalUpperBound";
        private const string DashboardSunsetGraphImportantUpperBoundKey = "dashboardSunsetGraphImportantUpperBound";

        private readonly IApplicationContext applicationContext;
        private readonly Guid projectGuid;

        public int DashboardSunsetGraphOptionalUpperBound
        {
            // Returns 3 when the project has no stored value; the important bound below defaults
            // to 7.
            get => ReadSetting(DashboardSunsetGraphOptionalUpperBoundKey, 3);
            set => WriteSetting(DashboardSunsetGraphOptionalUpperBoundKey, value);
        }

        public int DashboardSunsetGraphImportantUpperBound
        {
            get => ReadSetting(DashboardSunsetGraphImportantUpperBoundKey, 7);
            set => WriteSetting(DashboardSunsetGraphImportantUpperBoundKey, value);
        }

        public ProjectSettings(IApplicationContext applicationContext, Guid projectGuid)
        {
            this.applicationContext = applicationContext;
            this.projectGuid = projectGuid;
        }

        public ProjectSettings For(Guid projectId) => new ProjectSettings(applicationContext, projectId);

        protected void WriteSetting<T>(string settingName, T value)
        {
            var requestContext = ((WebContext) applicationContext.TfsWebContext).TfsRequestContext;
            
            // The value is stored at /AldaVio/ plus the setting name, scoped to this instance's
            // project guid.
            requestContext
                .GetService<IVssRegistryService>()
                .SetValue(requestContext, projectGuid, $"/AldaVio/{settingName}", value);
        }
        
        protected T ReadSetting<T>(string settingName, T defaultValue)
        {
            var requestContext = ((WebContext) applicationContext.TfsWebContext).TfsRequestContext;
            
            return requestContext
                .GetService<IVssRegistryService>()
                .GetValue(requestContext, projectGuid, $"/AldaVio/{settingName}", defaultValue);
        }
    }
}
