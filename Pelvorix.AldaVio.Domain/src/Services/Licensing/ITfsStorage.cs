/*
 * Reads and writes settings at several scopes: system properties, global user settings, per-user
 * settings, team settings, and per-project settings keyed by project GUID. The generic reads take
 * a default value from the caller. Child system properties under one base key can be deleted
 * together.
 */
using System;

namespace Pelvorix.AldaVio.Domain.Services.Licensing
{
    public interface ITfsStorage
    {
        void DeleteChildSystemProperties(string baseKey);

        string ReadSystemProperty(string name);

        void WriteSystemProperty(string name, string value);

        void WriteGlobalUserSetting(string settingName, string value);

        /// <summary>
        /// defaultValue is optional and is null when it is left out.
        /// </summary>
        string ReadGlobalUserSetting(string settingName, string defaultValue = null);

        void WriteUserSetting(string settingName, object value);

        T ReadUserSetting<T>(string settingName, T defaultValue);

        void ClearSystemSettings(string key);

        void WriteTeamSetting<T>(string settingName, T value);

        T ReadTeamSetting<T>(string settingName, T defaultValue);

        T ReadProjectSetting<T>(Guid projectGuid, string settingName, T defalutValue = default);

        void WriteProjectSetting(Guid projectGuid, string featureWorkItemTypeRegistryKey, object value);
    }
}
