using System;
using System.Globalization;
using Microsoft.TeamFoundation.Framework.Client;
using Microsoft.TeamFoundation.Framework.Server;
using Pelvorix.AldaVio.Domain.Models.Context;

namespace Pelvorix.AldaVio.Domain.Services.Licensing
{
    /// <summary>
    /// Keeps settings in the TFS registry of the current request's collection. System properties
    /// are stored under the path they are given. Settings are stored under "/AldaVio/" and their
    /// name: for the collection, the current user (within the current project, or global), the
    /// current team or a project. Values are written as invariant text.
    /// </summary>
    public class TfsStorage : ITfsStorage
    {
        private const string SettingsRoot = "/AldaVio/";

        private readonly IContextProvider contextProvider;
        private readonly IVssRequestContext requestContext;

        public TfsStorage(IContextProvider contextProvider)
        {
            this.contextProvider = contextProvider;
        }

        /// <summary>
        /// Bound to one request context, with no web context, so only the system properties can
        /// be used.
        /// </summary>
        public TfsStorage(IVssRequestContext requestContext)
        {
            this.requestContext = requestContext;
        }

        private IVssRequestContext RequestContext
        {
            get { return requestContext ?? contextProvider.RequestContext; }
        }

        private TeamFoundationRegistryService Registry
        {
            get { return RequestContext.GetService<TeamFoundationRegistryService>(); }
        }

        private IVssRegistryService VssRegistry
        {
            get { return RequestContext.GetService<IVssRegistryService>(); }
        }

        private TeamFoundationIdentity CurrentUser
        {
            get { return contextProvider.WebContext.CurrentUserIdentity; }
        }

        private TeamFoundationIdentity CurrentTeam
        {
            get { return contextProvider.WebContext.Team.Identity; }
        }

        public void DeleteChildSystemProperties(string baseKey)
        {
            VssRegistry.DeleteEntries(RequestContext, baseKey + "/**");
        }

        public string ReadSystemProperty(string name)
        {
            return Registry.GetValue(RequestContext, name);
        }

        public void WriteSystemProperty(string name, string value)
        {
            Registry.SetValue(RequestContext, name, value);
        }

        public void WriteGlobalUserSetting(string settingName, string value)
        {
            Registry.SetValue(RequestContext, CurrentUser, SettingsRoot + settingName, value);
        }

        public string ReadGlobalUserSetting(string settingName, string defaultValue)
        {
            return Registry.GetValue(RequestContext, CurrentUser, SettingsRoot + settingName) ?? defaultValue;
        }

        /// <summary>
        /// Kept per project, so each project has its own board selections.
        /// </summary>
        public void WriteUserSetting(string settingName, object value)
        {
            Registry.SetValue(RequestContext, CurrentUser, UserSettingPath(settingName), Format(value));
        }

        public T ReadUserSetting<T>(string settingName, T defaultValue)
        {
            return Parse(Registry.GetValue(RequestContext, CurrentUser, UserSettingPath(settingName)), defaultValue);
        }

        /// <summary>
        /// Deletes the collection setting of that name and every setting below it.
        /// </summary>
        public void ClearSystemSettings(string key)
        {
            DeleteChildSystemProperties(SettingsRoot + key);
        }

        public void WriteTeamSetting<T>(string settingName, T value)
        {
            Registry.SetValue(RequestContext, CurrentTeam, SettingsRoot + settingName, Format(value));
        }

        public T ReadTeamSetting<T>(string settingName, T defaultValue)
        {
            return Parse(Registry.GetValue(RequestContext, CurrentTeam, SettingsRoot + settingName), defaultValue);
        }

        public T ReadProjectSetting<T>(Guid projectGuid, string settingName, T defalutValue)
        {
            return VssRegistry.GetValue(RequestContext, projectGuid, SettingsRoot + settingName, defalutValue);
        }

        public void WriteProjectSetting(Guid projectGuid, string featureWorkItemTypeRegistryKey, object value)
        {
            VssRegistry.SetValue(RequestContext, projectGuid, SettingsRoot + featureWorkItemTypeRegistryKey, value);
        }

        private string UserSettingPath(string settingName)
        {
            return SettingsRoot + contextProvider.WebContext.CurrentProjectGuid + "/" + settingName;
        }

        /// <summary>
        /// Null removes the stored value.
        /// </summary>
        private static string Format(object value)
        {
            return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Enums are read back by member name, other types with the invariant culture.
        /// </summary>
        private static T Parse<T>(string value, T defaultValue)
        {
            if (value == null)
            {
                return defaultValue;
            }

            if (typeof(T).IsEnum)
            {
                return (T)Enum.Parse(typeof(T), value);
            }

            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
