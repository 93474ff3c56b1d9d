/*
 * Reads and writes a user's product-management view preferences through an ITfsStorage, using one
 * storage key per setting. Each Get method supplies its own default for an absent value. Each Set
 * method writes values in the text form its Get counterpart parses: sort options as "field:order",
 * visible states as a comma-joined list, and board settings as JSON. Lists and JSON are encoded
 * here, while persistence itself is left to the storage object.
 */
using System.Linq;
using Newtonsoft.Json;
using Pelvorix.AldaVio.Core.Common;
using Pelvorix.AldaVio.Core.ProductManagement.Configuration;
using Pelvorix.AldaVio.Domain;
using Pelvorix.AldaVio.Domain.Services.Licensing;

namespace Pelvorix.AldaVio.Core.ProductManagement
{
    public class Settings
    {
        /// <summary>
        /// These constants are the stored key names; renaming one leaves values already saved under
        /// the old name unread.
        /// </summary>
        public const string SortOptions = "ProductManagementSortOptions";
        public const string ChildAreaFilter = "ProductManagementChildAreaFilter";
        public const string ChildIterationFilter = "ProductManagementChildIterationFilter";
        public const string ChildHideDoneFilter = "ProductManagementChildHideDoneFilter";
        public const string FeatureAreaFilter = "ProductManagementFeatureAreaFilter";
        public const string FeatureIterationFilter = "ProductManagementFeatureIterationFilter";
        public const string FeatureVisibleStatesFilter = "ProductManagementFeatureVisibleStatesFilter";
        public const string FeatureHideItemsWithoutDatesFilter = "ProductManagementFeatureHideItemsWithoutDatesFilter";
        public const string InitiativeAreaFilter = "ProductManagementInitiativeAreaFilter";
        public const string InitiativeIterationFilter = "ProductManagementInitiativeIterationFilter";
        public const string InitiativeVisibleStatesFilter = "ProductManagementInitiativeVisibleStatesFilter";
        public const string InitiativeHideItemsWithoutDatesFilter = "ProductManagementInitiativeHideItemsWithoutDateFilter";
        public const string LastCreateWorkItemType = "ProductManagementLastCreatedChildType";
        public const string FeatureBoardSettingsRegistryKey = "ProductManagementFeatureBoardSettings";

        private readonly ITfsStorage storage;

        public Settings(ITfsStorage storage)
        {
            this.storage = storage;
        }
        
        public SortingOptions GetSortOptions(SortingOptions defaultValues)
        {
            // The null default means that when no value is stored, the defaults branch below is
            // taken.
            string raw = storage.ReadUserSetting<string>(SortOptions, null);
            // Without a colon the value cannot yield two parts, so the caller's defaults are
            // returned rather than indexing a part that is not there.
            if (raw.IsNotEmpty() && raw.Contains(":"))
            {
                // Example: "Rank:asc" gives SortField "Rank" and SortOrder "asc"; from "a:b:c"
                // only "a" and "b" are used.
                var parts = raw.Split(':');
                return new SortingOptions { SortField = parts[0], SortOrder = parts[1] };
            }
            return defaultValues;
        }

        public void SetStoreOptions(SortingOptions value)
        {
            // Writes the format GetSortOptions parses. A null SortField concatenates as empty
            // text, so SortField null with SortOrder "desc" is stored as ":desc" and reads back
            // with an empty SortField.
            storage.WriteUserSetting(SortOptions, value.SortField + ":" + value.SortOrder);
        }

        public ChildFilterOptions GetChildFilters()
        {
            var area = storage.ReadUserSetting<string>(ChildAreaFilter, null);
            var iteration = storage.ReadUserSetting<string>(ChildIterationFilter, null);
            // Child filters default to showing done items, while the feature and initiative
            // filters below default to hiding items without dates.
            var hideDone = storage.ReadUserSetting<bool>(ChildHideDoneFilter, false);
            return new ChildFilterOptions
            {
                area = area,
                iteration = iteration,
                hideDone = hideDone
            };
        }

        public void SetChildFilters(ChildFilterOptions filters)
        {
            storage.WriteUserSetting(ChildAreaFilter, filters.area);
            storage.WriteUserSetting(ChildIterationFilter, filters.iteration);
            storage.WriteUserSetting(ChildHideDoneFilter, filters.hideDone);
        }

        public void SetFeatureFilters(FeatureFilterOptions filters)
        {
            storage.WriteUserSetting(FeatureAreaFilter, filters.area);
            storage.WriteUserSetting(FeatureIterationFilter, filters.iteration);
            
            storage.WriteUserSetting(
                        FeatureHideItemsWithoutDatesFilter, 
                        filters.hideItemsWithoutDates);
            
            // A null list and an empty list are both stored as "", so a later read cannot tell
            // them apart. Example: ["Active","New"] is stored as "Active,New".
            storage.WriteUserSetting(FeatureVisibleStatesFilter, 
                        filters.visibleStates == null ? "" : string.Join(",", filters.visibleStates));
        }
        
        public void SetInitiativeFilters(InitiativeFilterOptions filters)
        {
            storage.WriteUserSetting(InitiativeAreaFilter, filters.area);
            storage.WriteUserSetting(InitiativeIterationFilter, filters.iteration);
            
            storage.WriteUserSetting(
                InitiativeHideItemsWithoutDatesFilter, 
                filters.hideItemsWithoutDates);
            
            storage.WriteUserSetting(InitiativeVisibleStatesFilter, 
                            filters.visibleStates == null ? "" : string.Join(",", filters.visibleStates));
        }

        public FeatureFilterOptions GetFeatureFilters()
        {
            var area = storage.ReadUserSetting<string>(FeatureAreaFilter, null);
            var iteration = storage.ReadUserSetting<string>(FeatureIterationFilter, null);
        
            string visibleStatesSetting = storage.ReadUserSetting<string>(FeatureVisibleStatesFilter, null);
            // Empty entries are dropped, and a state name containing a comma would come back as
            // two separate entries.
            var visibleStates = visibleStatesSetting.SplitNonEmpty(',').Where(x => x.IsNotEmpty());
            // Defaults to true, so items without dates are hidden until the user saves feature
            // filters.
            var hideItemsWithoutDates = storage.ReadUserSetting<bool>(FeatureHideItemsWithoutDatesFilter, true);
            return new FeatureFilterOptions
            {
                area = area,
                iteration = iteration,
                hideItemsWithoutDates = hideItemsWithoutDates,
                visibleStates = visibleStates.ToArray()
            };
        }
        
        public InitiativeFilterOptions GetInitiativeFilters()
        {
            var area = storage.ReadUserSetting<string>(InitiativeAreaFilter, null);
            var iteration = storage.ReadUserSetting<string>(InitiativeIterationFilter, null);
            string visibleStatesSetting = storage.ReadUserSetting<string>(InitiativeVisibleStatesFilter, null);
            // Parsed the same way as the feature states but stored under its own key.
            var visibleStates = visibleStatesSetting.SplitNonEmpty(',').Where(x => x.IsNotEmpty());
            var hideItemsWithoutDates = storage.ReadUserSetting<bool>(InitiativeHideItemsWithoutDatesFilter, true);
            return new InitiativeFilterOptions
            {
                area = area,
                iteration = iteration,
                hideItemsWithoutDates = hideItemsWithoutDates,
                visibleStates = visibleStates.ToArray()
            };
        }

        public void SetLastCreatedChildType(string workItemType)
        {
            storage.WriteUserSetting(LastCreateWorkItemType, workItemType);
        }

        public string GetLastCreatedChildType()
        {
            return storage.ReadUserSetting<string>(LastCreateWorkItemType, null);
        }

        public void SetFeatureBoardSettings(BoardSettings boardSettings)
        {
            // The settings object is serialized whole as JSON so it fits in a single string
            // setting.
            var json = JsonConvert.SerializeObject(boardSettings);
            storage.WriteUserSetting(FeatureBoardSettingsRegistryKey, json);
        }

        public BoardSettings GetFeatureBoardSettings()
        {
            var boardSettings = storage.ReadUserSetting<string>(FeatureBoardSettingsRegistryKey, null);

            // Missing or blank stored text yields a fresh default object and is never parsed.
            if (string.IsNullOrWhiteSpace(boardSettings))
                return new BoardSettings();

            // The text "null" deserializes to null, which is why the fallback is needed. Text that
            // is not valid JSON makes JsonConvert throw, and that is not caught here.
            return JsonConvert.DeserializeObject<BoardSettings>(boardSettings) ?? new BoardSettings();
        }
    }
}
