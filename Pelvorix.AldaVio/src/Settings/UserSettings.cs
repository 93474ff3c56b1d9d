/*
 * XML-serializable per-user settings under a usersettings root, grouped by collection name and
 * then by project ID. ProjectSettingFor finds a project's entry from a moniker, either read-only
 * or creating any missing collection and project entries along the way.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Pelvorix.AldaVio.Configuration.Types;

namespace Pelvorix.AldaVio.Settings
{
    [XmlRoot(ElementName = "usersettings")]
    public class UserSettings
    {
        [XmlElement(ElementName = "collection")]
        public List<CollectionSetting> CollectionSettings { get; set; }
        public UserSettings()
        {
            CollectionSettings = new List<CollectionSetting>();
        }

        /// <summary>
        /// With create false it returns null when the collection or project entry is absent and
        /// changes nothing; with create true it never returns null.
        /// </summary>
        public ProjectSetting ProjectSettingFor(Moniker moniker, bool create)
        {
            if (create)
            {
                return ProjectSettingFor(moniker);
            }
            var collectionSetting = CollectionSettings.SingleOrDefault(c => c.Name == moniker.CollectionName);
            if (collectionSetting == null) return null;

            return collectionSetting.ProjectSettings.SingleOrDefault(p => p.Id == moniker.ProjectId);
        }

        /// <summary>
        /// Adds entries only to the in-memory lists, collection first so the project can be
        /// attached to it. Duplicate names or IDs already in the lists make SingleOrDefault throw.
        /// </summary>
        private ProjectSetting ProjectSettingFor(Moniker moniker)
        {
            var collectionSetting = CollectionSettings.SingleOrDefault(c => c.Name == moniker.CollectionName);
            if (collectionSetting == null) 
                CollectionSettings.Add(collectionSetting = new CollectionSetting { Name = moniker.CollectionName });
            var projectSetting = collectionSetting.ProjectSettings.SingleOrDefault(p => p.Id == moniker.ProjectId);
            if (projectSetting == null)
                collectionSetting.ProjectSettings.Add(projectSetting = new ProjectSetting { Id = moniker.ProjectId });
            return projectSetting;
        }
    }
}
