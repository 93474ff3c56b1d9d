/*
 * Keeps licence data as system properties under one root path through an ITfsStorage, with
 * licences and user-access lists stored as XML. Each feature's licence sits at root/featureId and
 * its users at root/featureId/users, while the holder name and the community project and team have
 * fixed paths beneath the root. Reading a feature licence tries three sources in order: a
 * consolidated licence under one fixed feature id, then a community licence under a second fixed
 * id, then the feature's own entry. Failed licence or user reads become null or an empty
 * collection rather than exceptions.
 */
using Microsoft.TeamFoundation.Framework.Server;
using Pelvorix.Licensing.AldaVio4;
using Pelvorix.AldaVio.Domain.Core.Licensing;
using Pelvorix.AldaVio.Domain.Services.Serialization;
using System;

namespace Pelvorix.AldaVio.Domain.Services.Licensing
{
    public class LicenseRegistry : ILicenseRegistry
    {
        /// <summary>
        /// Root path that every other property name in this class is nested under, so ClearAll can
        /// target all of them with one call on this prefix.
        /// </summary>
        private const string LicensePropertyName = "/AldaVio/licensing/productlicense";

        private const string HolderNamePropertyName = "/AldaVio/licensing/productlicense/holder";

        private const string CommunityProjectPropertyName = "/AldaVio/licensing/productlicense/community/project";

        private const string CommunityTeamPropertyName = "/AldaVio/licensing/productlicense/community/team";

        private readonly ITfsStorage tfsStorage;

        private readonly XmlSerializationService xmlSerializationService = new XmlSerializationService();

        public LicenseRegistry(ITfsStorage tfsStorage)
        {
            this.tfsStorage = tfsStorage;
        }

        /// <summary>
        /// Reads and writes the registry of the given request's collection.
        /// </summary>
        public LicenseRegistry(TeamFoundationRequestContext requestContext)
            : this(new TfsStorage(requestContext))
        {
        }


        /// <summary>
        /// The project and team that the community licence is activated for; empty until
        /// activation.
        /// </summary>
        public string ReadCommunityProject()
        {
            return ReadProperty(CommunityProjectPropertyName);
        }


        public string ReadCommunityTeam()
        {
            return ReadProperty(CommunityTeamPropertyName);
        }


        public void WriteCommunityProject(string project)
        {
            WriteProperty(CommunityProjectPropertyName, project);
        }


        public void WriteCommunityTeam(string team)
        {
            WriteProperty(CommunityTeamPropertyName, team);
        }


        public string ReadHolderName()
        {
            return ReadProperty(HolderNamePropertyName);
        }


        public FeatureLicense ReadFeatureLicense(string featureId)
        {
            if (string.IsNullOrEmpty(featureId))
            {
                return null;
            }

            // The first non-null result wins, so a stored consolidated licence is returned for any
            // non-bundle feature even if that feature has its own entry; the feature's own entry
            // is reached only when both earlier loaders return null, which is always the case for
            // bundle ids.
            return LoadEnterpriseLicense(featureId, true)
                ?? LoadCommunityLicense(featureId)
                ?? LoadFeatureLicense(featureId);
        }


        public UserAccessCollection ReadUsers(string featureId)
        {
            // A missing or malformed users property, or any other read failure, is caught and
            // turned into an empty collection.
            try
            {
                string propertyValue = ReadProperty(CreateFeatureUsersPropertyName(featureId));
                var usersCollection = xmlSerializationService.Deserialize<SerializableDictionary<string, DateTime>>(propertyValue);
                return new UserAccessCollection(usersCollection);
            }
            catch (Exception)
            {
                return new UserAccessCollection(new SerializableDictionary<string, DateTime>());
            }
        }


        public void WriteHolderName(string holderName)
        {
            WriteProperty(HolderNamePropertyName, holderName);
        }


        /// <summary>
        /// The storage key comes from the licence's own Id, so this is the entry that the last step
        /// of ReadFeatureLicense loads for that id.
        /// </summary>
        public void WriteFeatureLicense(FeatureLicense featureLicense)
        {
            var serialized = xmlSerializationService.Serialize(featureLicense);
            WriteProperty(CreateFeatureLicensePropertyName(featureLicense.Id), serialized);
        }


        public void WriteUsers(string featureId, UserAccessCollection users)
        {
            var serializedUsers = xmlSerializationService.Serialize(users.ToSerializableDictionary());
            WriteProperty(CreateFeatureUsersPropertyName(featureId), serializedUsers);
        }


        /// <summary>
        /// Asks storage to delete the children of the root path, which covers the licence, users,
        /// holder and community properties.
        /// </summary>
        public void ClearAll()
        {
            tfsStorage.DeleteChildSystemProperties(LicensePropertyName);
        }


        private string ReadProperty(string name)
        {
            return tfsStorage.ReadSystemProperty(name);
        }


        private void WriteProperty(string name, string value)
        {
            tfsStorage.WriteSystemProperty(name, value);
        }


        private static string CreateFeatureLicensePropertyName(string featureId)
        {
            return string.Format("{0}/{1}", LicensePropertyName, featureId);
        }


        private static string CreateFeatureUsersPropertyName(string featureId)
        {
            // For feature "X" this gives "/AldaVio/licensing/productlicense/X/users", a child
            // of that feature's license property.
            return string.Format("{0}/{1}/users", LicensePropertyName, featureId);
        }


        /// <summary>
        /// Returns the licence stored under the consolidated id. When replace is true, its Id is
        /// set to the requested feature, and for features allowing unlimited users a stored Users
        /// of, say, 25 becomes 0. Nothing is written back to storage.
        /// </summary>
        private FeatureLicense LoadEnterpriseLicense(string featureId, bool replace)
        {
            if (FeatureConstants.IsBundle(featureId))
            {
                return null;
            }

            var consolidatedFeature = LoadFeatureLicense("{73DC30CE-7694-4420-BE7E-3CADA6E5B194}");
            if (consolidatedFeature == null)
            {
                return null;
            }

            if (replace)
            {
                consolidatedFeature.Id = featureId;
                if (FeatureConstants.AllowsUnlimitedUsers(featureId))
                {
                    consolidatedFeature.Users = 0;
                }
            }

            return consolidatedFeature;
        }


        /// <summary>
        /// Returns null when the feature's own licence is of enterprise type or the community
        /// bundle does not allow the feature, so the chain falls through. A feature with no own
        /// licence skips the bundle check and goes straight to the community entry.
        /// </summary>
        private FeatureLicense LoadCommunityLicense(string featureId)
        {
            if (FeatureConstants.IsBundle(featureId))
            {
                return null;
            }

            var featureLicense = LoadFeatureLicense(featureId);
            if (featureLicense != null)
            {
                if (featureLicense.LicenseType == LicenseType.ENTERPRISE)
                {
                    return null;
                }

                if (!FeatureConstants.IsAllowedByBundle(featureId, "{7E51E210-6714-490E-B938-E892F849C735}"))
                {
                    return null;
                }
            }

            // Null here when no community licence is stored, letting ReadFeatureLicense try the
            // feature's own entry next.
            return LoadFeatureLicense("{7E51E210-6714-490E-B938-E892F849C735}");
        }


        /// <summary>
        /// Any read or XML deserialisation failure is caught and returned as null, the same as an
        /// absent licence.
        /// </summary>
        private FeatureLicense LoadFeatureLicense(string featureId)
        {
            try
            {
                string propertyValue = ReadProperty(CreateFeatureLicensePropertyName(featureId));
                return xmlSerializationService.Deserialize<FeatureLicense>(propertyValue);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
