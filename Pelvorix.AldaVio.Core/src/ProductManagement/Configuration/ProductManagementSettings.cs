/*
 * Reads and writes one project's product management settings through ITfsStorage, pairing the
 * project GUID parsed in the constructor with a fixed key per setting. No property keeps a value
 * in this object: every get and set goes straight to storage. The boolean flags default to true
 * and the two dashboard bounds to 7 and 3, while string settings are read without a default. The
 * child type list is stored as one comma-joined string, and FeatureBoardWorkItemType is derived
 * from the feature and initiative type settings.
 */
using System;
using System.Linq;
using Pelvorix.AldaVio.Domain.Services.Licensing;

namespace Pelvorix.AldaVio.Core.ProductManagement.Configuration
{
    public class ProductManagementSettings
    {
        /// <summary>
        /// These two keys lack the productmanagement/ prefix the others use; renaming any key
        /// string leaves values already saved under the old name unreachable.
        /// </summary>
        const string DashboardSunsetGraphOptionalUpperBoundKey = "dashboardSunsetGraphOptionalUpperBound";
        const string DashboardSunsetGraphImportantUpperBoundKey = "dashboardSunsetGraphImportantUpperBound";
        const string FeatureWorkItemTypeRegistryKey = "productmanagement/workitemtype";
        const string InitiativeWorkItemTypeRegistryKey = "productmanagement/initiativeWorkItemType";

        const string ShowInitiativeStatisticsRegistryKey = "productmanagement/showInitiativeStatistics";
        const string ShowInitiativeOverallStatisticsRegistryKey = "productmanagement/showInitiativeOverallStatistics";
        const string FeatureChildrenWorkItemTypesRegistryKey = "productmanagement/featureChildrenWorkItemTypes";
        const string ShowEffortStatisticsRegistryKey = "productmanagement/ShowEffortStatistics";
		const string ShowBusinessValueStatisticsRegistryKey = "productmanagement/ShowBusinessValueStatistics";

        const string FeatureStartDateFieldRegistryKey = "productmanagement/FeatureStartDateField";
        const string FeatureEndDateFieldRegistryKey = "productmanagement/FeatureEndDateField";

        readonly ITfsStorage _storage;
        readonly Guid _projectGuid;

        /// <summary>
        /// new Guid throws on a null or badly formatted project id, so such ids fail here rather
        /// than on the first read or write.
        /// </summary>
        public ProductManagementSettings(ITfsStorage storage, string projectGuid)
        {
            _storage = storage;
            _projectGuid = new Guid(projectGuid);
        }

        public string FeatureStartDateField
        {
            get
            {
                return _storage.ReadProjectSetting<string>(_projectGuid, FeatureStartDateFieldRegistryKey);
            }
            set
            {
                _storage.WriteProjectSetting(_projectGuid, FeatureStartDateFieldRegistryKey, value);
            }
        }

        public string FeatureEndDateField
        {
            get
            {
                return _storage.ReadProjectSetting<string>(_projectGuid, FeatureEndDateFieldRegistryKey);
            }
            set
            {
                _storage.WriteProjectSetting(_projectGuid, FeatureEndDateFieldRegistryKey, value);
            }
        }


        public string FeatureWorkItemType
        {
            get
            {
                return _storage.ReadProjectSetting<string>(_projectGuid, FeatureWorkItemTypeRegistryKey);
            }
            set
            {
                _storage.WriteProjectSetting(_projectGuid, FeatureWorkItemTypeRegistryKey, value);
            }
        }

        public string InitiativeWorkItemType
        {
            get
            {
                return _storage.ReadProjectSetting<string>(_projectGuid, InitiativeWorkItemTypeRegistryKey);
            }
            set
            {
                _storage.WriteProjectSetting(_projectGuid, InitiativeWorkItemTypeRegistryKey, value);
            }
        }

        public bool ShowInitiativeStatistic
        {
            get
            {
                // When nothing is stored this reads as true, so the statistics show until turned
                // off; the other three flags use the same default.
                return _storage.ReadProjectSetting(_projectGuid, ShowInitiativeStatisticsRegistryKey, true);
            }
            set
            {
                _storage.WriteProjectSetting(_projectGuid, ShowInitiativeStatisticsRegistryKey, value);
            }
        }

        public bool ShowInitiativeOverallStatistic
        {
            get
            {
                return _storage.ReadProjectSetting(_projectGuid, ShowInitiativeOverallStatisticsRegistryKey, true);
            }
            set
            {
                _storage.WriteProjectSetting(_projectGuid, ShowInitiativeOverallStatisticsRegistryKey, value);
            }
        }

        public bool ShowEffortStatistics
        {
            get
            {
                return _storage.ReadProjectSetting(_projectGuid, ShowEffortStatisticsRegistryKey, true);
            }
            set
            {
                _storage.WriteProjectSetting(_projectGuid, ShowEffortStatisticsRegistryKey, value);
            }
        }

        public bool ShowBusinessValueStatistics
        {
            get
            {
                return _storage.ReadProjectSetting(_projectGuid, ShowBusinessValueStatisticsRegistryKey, true);
            }
            set
            {
                _storage.WriteProjectSetting(_projectGuid, ShowBusinessValueStatisticsRegistryKey, value);
            }
        }

        public int DashboardSunsetGraphImportantUpperBound
        {
            get
            {
                // Defaults to 7 when unset and the optional bound to 3; neither setter checks that
                // one stays above the other.
                return _storage.ReadProjectSetting(_projectGuid, DashboardSunsetGraphImportantUpperBoundKey, 7);
            }
            set
            {
                _storage.WriteProjectSetting(_projectGuid, DashboardSunsetGraphImportantUpperBoundKey, value);
            }
        }

        public int DashboardSunsetGraphOptionalUpperBound
        {
            get
            {
                return _storage.ReadProjectSetting(_projectGuid, DashboardSunsetGraphOptionalUpperBoundKey, 3);
            }
            set
            {
                _storage.WriteProjectSetting(_projectGuid, DashboardSunsetGraphOptionalUpperBoundKey, value);
            }
        }

        public string[] FeatureChildrenWorkItemTypes
        {
            get
            {
                // For a stored value of Task,Bug this returns Task and Bug; a null or empty value
                // gives an empty array, never null.
                var serialized = _storage.ReadProjectSetting<string>(_projectGuid, FeatureChildrenWorkItemTypesRegistryKey);

                if (string.IsNullOrEmpty(serialized)) return new string[0];

                // Split does not trim, so Task, Bug yields a second entry with a leading space,
                // and a type name containing a comma comes back as two entries.
                return serialized.Split(',');
            }

            set
            {
                // A null list is stored as null and an empty list as an empty string; the getter
                // turns both back into an empty array.
                string serialized = value != null ? string.Join(",", value) : null;
                _storage.WriteProjectSetting(_projectGuid, FeatureChildrenWorkItemTypesRegistryKey, serialized);
            }
        }


        /// <summary>
        /// Feature type wins over initiative type: with feature blank and initiative Epic the
        /// result is Epic, and with both blank it is String.Empty rather than null.
        /// </summary>
        public string FeatureBoardWorkItemType
        {
            get
            {
                // Whitespace-only values count as blank, and each property reference is a separate
                // storage read, so the check and the return read storage twice.
                if (!String.IsNullOrWhiteSpace(FeatureWorkItemType)) return FeatureWorkItemType;
                if (!String.IsNullOrWhiteSpace(InitiativeWorkItemType)) return InitiativeWorkItemType;
                return String.Empty;
            }
        }
    }
}
