/*
 * Answers activation and team-size questions from global.settings in the application's
 * configuration directory. The file is located, read and deserialized again on every call, so
 * edits take effect on the next query. Activation is checked in two layers: the collection level
 * when per-collection activation is on, then the project level when per-project activation is on.
 * A missing file yields default GlobalSetting values. The team-member limit reuses the activation
 * lookup to find the project's entry.
 */
using System.IO;
using System.Linq;
using Pelvorix.AldaVio.Exceptions;
using Pelvorix.AldaVio.Services.Installation;
using Pelvorix.AldaVio.Services.Serialization;

namespace Pelvorix.AldaVio.Settings
{
    public class GlobalSettingRepository : IGlobalSettingRepository
    {
        private readonly ISerializationService serializationService;
        public GlobalSettingRepository(ISerializationService serializationService)
        {
            this.serializationService = serializationService;
        }

        public bool CanMoveFilteredItems()
        {
            return ReadGlobalSettings().MoveFilteredItems;
        }

        public bool IsProjectActivated(int projectId, string collectionName)
        {
            GlobalProjectSetting globalProjectSetting;
            return IsProjectActivated(projectId, collectionName, out globalProjectSetting);
        }

        /// <summary>
        /// The out entry is set only when the collection check passes and both the collection and
        /// project entries exist; otherwise it stays null.
        /// </summary>
        public bool IsProjectActivated(int projectId, string collectionName, out GlobalProjectSetting globalProjectSetting)
        {
            globalProjectSetting = null;
            var globalSetting = ReadGlobalSettings();
            var collectionActivated = IsCollectionActivated(globalSetting, collectionName);
            if (!collectionActivated)
            {
                return false;
            }
            // SingleOrDefault throws if two collections share a name; the same holds for duplicate
            // project IDs below.
            var globalCollectionSetting = globalSetting.Collections.SingleOrDefault(c => c.Name == collectionName);
            if (globalCollectionSetting == null)
            {
                // An unlisted collection or project is active only when per-project activation is
                // off.
                return !globalSetting.PerProjectActivation;
            }
            globalProjectSetting = globalCollectionSetting.Projects.SingleOrDefault(p => p.Id == projectId);
            if (globalProjectSetting == null)
            {
                return !globalSetting.PerProjectActivation;
            }
            // With per-project activation on, a listed project with activated false is inactive;
            // with it off, every project in an active collection is active.
            return !globalSetting.PerProjectActivation || globalProjectSetting.Activated;
        }

        public int GetMaximumTeamMembers(int projectId, string collectionName)
        {
            var projectSettings = GetProjectSettings(projectId, collectionName);
            if (projectSettings != null)
            {
                return projectSettings.MaximumTeamMembers;
            }
            // This matches the GlobalProjectSetting default and applies when the project has no
            // entry or its collection fails the activation check.
            return 100;
        }

        private GlobalProjectSetting GetProjectSettings(int projectId, string collectionName)
        {
            GlobalProjectSetting globalProjectSetting;
            // The activation result is discarded because only the out entry is needed. A listed
            // project in an active collection therefore yields its limit even if the project
            // itself is deactivated.
            this.IsProjectActivated(projectId, collectionName, out globalProjectSetting);
            return globalProjectSetting;
        }

        /// <summary>
        /// With per-collection activation off, every collection counts as active; with it on, only
        /// a listed collection whose activated flag is set.
        /// </summary>
        private static bool IsCollectionActivated(GlobalSetting globalSettings, string collectionName)
        {
            var perCollectionActivation = globalSettings.PerCollectionActivation;
            if (perCollectionActivation == false)
            {
                return true;
            }
            var globalCollectionSetting = globalSettings.Collections.SingleOrDefault(c => c.Name == collectionName);
            if (globalCollectionSetting == null)
            {
                return false;
            }
            return globalCollectionSetting.Activated;
        }

        private GlobalSetting ReadGlobalSettings()
        {
            var globalConfigurationFilename = Path.Combine(AldaVioInstallation.FindApplicationDirectory("configuration"), "global.settings");
            GlobalSetting globalSettings;
            if (File.Exists(globalConfigurationFilename))
            {
                using (var stream = new FileStream(globalConfigurationFilename, FileMode.Open, FileAccess.Read))
                {
                    globalSettings = serializationService.Deserialize<GlobalSetting>(stream);
                }
            }
            else
            {
                // A missing file is not an error; default GlobalSetting values apply.
                return new GlobalSetting();
            }
            return globalSettings;
        }
    }
}
