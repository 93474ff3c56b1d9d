/*
 * Decides whether a project in a named collection is activated. It rereads a global.settings file
 * from the installation's configuration directory on every call. A missing file yields default
 * settings with both flags false, so every project counts as activated. The collection gate is
 * applied first. When per-project activation is on, only a project listed with activated set
 * passes. A matching project entry is handed back through the out parameter so callers can read
 * its teams.
 */
using System.IO;
using System.Linq;
using Pelvorix.AldaVio.Domain.Services.Installation;
using Pelvorix.AldaVio.Domain.Services.Serialization;

namespace Pelvorix.AldaVio.Domain.Settings
{
    public class GlobalSettingRepository : IGlobalSettingRepository
    {
        private readonly ISerializationService serializationService;

        public GlobalSettingRepository(ISerializationService serializationService)
        {
            this.serializationService = serializationService;
        }

        public bool IsProjectActivated(int projectId, string collectionName)
        {
            GlobalProjectSetting setting = null;
            return IsProjectActivated(projectId, collectionName, out setting);
        }

        public bool IsProjectActivated(int projectId, string collectionName, out GlobalProjectSetting globalProjectSetting)
        {
            globalProjectSetting = null;

            GlobalSetting globalSettings = ReadGlobalSettings();

            if (!IsCollectionActivated(globalSettings, collectionName))
                return false;

            GlobalCollectionSetting collectionSetting = globalSettings.Collections.SingleOrDefault(c => c.Name == collectionName);

            if (collectionSetting == null)
                return !globalSettings.PerProjectActivation;

            globalProjectSetting = collectionSetting.Projects.SingleOrDefault(p => p.Id == projectId);

            if (globalProjectSetting == null)
                return !globalSettings.PerProjectActivation;

            // With PerProjectActivation false, every project that reaches this point passes. With
            // it true, a project listed with activated="false" fails, and an unlisted one fails at
            // the earlier return.
            return !globalSettings.PerProjectActivation || globalProjectSetting.Activated;
        }

        private static bool IsCollectionActivated(GlobalSetting globalSettings, string collectionName)
        {
            bool perCollectionActivation = globalSettings.PerCollectionActivation;

            // When per-collection activation is off, every collection passes, including ones that
            // are not listed.
            if (!perCollectionActivation)
                return true;

            GlobalCollectionSetting collectionSetting = globalSettings.Collections.SingleOrDefault(c => c.Name == collectionName);

            if (collectionSetting == null)
                return false;

            return collectionSetting.Activated;
        }

        private GlobalSetting ReadGlobalSettings()
        {
            string configurationDirectory = AldaVioInstallation.FindApplicationDirectory("Areas\\AldaVio\\Configuration");
            string file = Path.Combine(configurationDirectory, "global.settings");

            if (File.Exists(file))
            {
                using (FileStream reader = new FileStream(file, FileMode.Open, FileAccess.Read))
                    return serializationService.Deserialize<GlobalSetting>(reader);
            }

            return new GlobalSetting();
        }
    }
}
