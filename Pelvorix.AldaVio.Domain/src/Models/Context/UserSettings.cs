/*
 * Exposes per-user board and backlog preferences as typed properties over an ITfsStorage. Each
 * property maps to one fixed key and supplies the default value that is returned when nothing is
 * stored. Scalar values pass straight through ReadSetting and WriteSetting. String lists are
 * stored as one comma-joined string and split again on read. Custom board iteration and area
 * selections use a key built by appending a caller-supplied id. The welcome-dialog flag is the
 * exception: it goes through global user settings and compares a stored version string instead of
 * storing a bool.
 */
using Pelvorix.AldaVio.Domain.Services.Licensing;
using System;
using System.Collections.Generic;
using System.Linq;
using static Microsoft.TeamFoundation.WorkItemTracking.Client.Node;

namespace Pelvorix.AldaVio.Domain.Models.Context
{
    public class UserSettings
    {
        /// <summary>
        /// Stored values are looked up by these exact strings, so changing one leaves any
        /// previously saved value under the old string unread, and the property falls back to its
        /// default.
        /// </summary>
        private const string PlanningBoardIterationIdKey = "currentIterationId";
        private const string PlanningBoardAreaIdKey = "currentAreaId";
        private const string PlanningBoardTeamFieldKey = "currentTeamField";
        private const string PlanningBoardExcludedWorkItemTypesKey = "excludedWorkItemTypes";

        private const string SelectedNodeTypeKey = "selectedNodeType";
        private const string PlanningBoardSelectedFiltersKey = "selectedFilters";
        private const string QuickAddVisibleStateKey = "quickAddVisibleState";
        private const string DisplayFeatureLinksKey = "displayFeatureLinksKey";
        private const string QuickAddParentWorkItemTypeKey = "quickAddParentWorkItemTypeKey";
        private const string QuickAddChildWorkItemTypeKey = "quickAddChildWorkItemTypeKey";

        private const string ProductBacklogViewSessionKey = "productBacklogView";
        private const string ProductBacklogTreeOrientationKey = "productBacklogTreeOrientation";
        private const string ProductBacklogTreeGroupingKey = "productBacklogTreeGrouping";
        private const string ProductBacklogShowWelcomeDialogKey = "productBacklogShowWelcomeDialog";

        private const string TaskBoardIterationIdKey = "taskBoardIterationId";
        private const string TaskBoardAreaIdKey = "taskBoardAreaId";
        private const string TaskBoardTeamFieldKey = "taskBoardTeamField";
        private const string TaskBoardExcludedWorkItemTypesKey = "taskBoardExcludedWorkItemTypes";
        private const string TaskBoardSelectedFiltersKey = "taskBoardSelectedFilters";

        private const string ActiveUserKey = "activeUser";

        private const string FastTrackBoardIterationIdKey = "fastTrackBoardIterationId";
        private const string FastTrackBoardAreaIdKey = "FastTrackBoardAreaIdKey";
        private const string FastTrackBoardTeamFieldKey = "FastTrackBoardTeamFieldKey";
        private const string FastTrackBoardSelectedFiltersKey = "fastTrackBoardSelectedFilters";
        private const string CustomBoardsExcludedWorkItemTypesKey = "fastTrackExcludedWorkItemTypes";
        private const string SelectedIterationsKey = "selectedIterations";
        private const string SelectedAreasKey = " selectedAreas";

        private const string EstimationBoardCurrentPageKey = "estimationBoardCurrentPage";
        private const string EstimationBoardIterationIdKey = "estimationBoardIterationId";
        private const string EstimationBoardAreaIdKey = "estimationBoardAreaId";

        private const string ProductManagementIterationIdKey = "productManagementIterationId";
        private const string ProductManagementAreaIdKey = "productManagementAreaId";
        private const string ProductManagementExcludedWorkItemStatesKey = "productManagementExcludedWorkItemStates";

        private const string DailyIterationIdKey = "DailyIterationId";
        private const string DailyAreaIdKey = "DailyAreaIdKey";
        private const string DailyTeamFieldKey = "DailyTeamFieldKey";

        private const string ActiveTeamKey = "selectedTeam";
        
        private const string RetainSelectionAcrossBoardsKey = "retainSelectionAcrossBoards";

        /// <summary>
        /// Every read and write in this class goes through this storage object, and no values are
        /// cached here. Each getter therefore reflects the storage at the moment it is called.
        /// </summary>
        private readonly ITfsStorage storage;

        public UserSettings(ITfsStorage storage)
        {
            this.storage = storage;
        }

        /// <summary>
        /// Every iteration and area id property defaults to -1 when nothing is stored, so callers
        /// can tell "no selection yet" apart from a real id.
        /// </summary>
        public int PlanningBoardIterationId
        {
            get { return ReadSetting(PlanningBoardIterationIdKey, -1); }
            set { WriteSetting(PlanningBoardIterationIdKey, value); }
        }

        /// <summary>
        /// Team field properties default to an empty string rather than null.
        /// </summary>
        public string PlanningBoardTeamField
        {
            get { return ReadSetting(PlanningBoardTeamFieldKey, string.Empty); }
            set { WriteSetting(PlanningBoardTeamFieldKey, value); }
        }

        public string TaskBoardTeamField
        {
            get { return ReadSetting(TaskBoardTeamFieldKey, string.Empty); }
            set { WriteSetting(TaskBoardTeamFieldKey, value); }
        }

        public string FastTrackBoardTeamField
        {
            get { return ReadSetting(FastTrackBoardTeamFieldKey, string.Empty); }
            set { WriteSetting(FastTrackBoardTeamFieldKey, value); }
        }

        public string DailyTeamField
        {
            get { return ReadSetting(DailyTeamFieldKey, string.Empty); }
            set { WriteSetting(DailyTeamFieldKey, value); }
        }

        public int TaskBoardIterationId
        {
            get { return ReadSetting(TaskBoardIterationIdKey, -1); }
            set { WriteSetting(TaskBoardIterationIdKey, value); }
        }

        public int FastTrackBoardIterationId
        {
            get { return ReadSetting(FastTrackBoardIterationIdKey, -1); }
            set { WriteSetting(FastTrackBoardIterationIdKey, value); }
        }

        public int DailyIterationId
        {
            get { return ReadSetting(DailyIterationIdKey, -1); }
            set { WriteSetting(DailyIterationIdKey, value); }
        }

        public int PlanningBoardAreaId
        {
            get { return ReadSetting(PlanningBoardAreaIdKey, -1); }
            set { WriteSetting(PlanningBoardAreaIdKey, value); }
        }

        public int FastTrackBoardAreaId
        {
            get { return ReadSetting(FastTrackBoardAreaIdKey, -1); }
            set { WriteSetting(FastTrackBoardAreaIdKey, value); }
        }

        public int TaskBoardAreaId
        {
            get { return ReadSetting(TaskBoardAreaIdKey, -1); }
            set { WriteSetting(TaskBoardAreaIdKey, value); }
        }

        public int DailyAreaId
        {
            get { return ReadSetting(DailyAreaIdKey, -1); }
            set { WriteSetting(DailyAreaIdKey, value); }
        }

        /// <summary>
        /// Each get builds a new list from the stored string, so adding to the returned list
        /// changes nothing until the whole list is assigned back through the setter.
        /// </summary>
        public List<string> PlanningBoardExcludedWorkItemTypes
        {
            get { return ReadStringList(PlanningBoardExcludedWorkItemTypesKey); }
            set { WriteStringList(PlanningBoardExcludedWorkItemTypesKey, value); }
        }

        public List<string> TaskBoardExcludedWorkItemTypes
        {
            get { return ReadStringList(TaskBoardExcludedWorkItemTypesKey); }
            set { WriteStringList(TaskBoardExcludedWorkItemTypesKey, value); }
        }

        /// <summary>
        /// The key is the constant with the id appended and no separator, for example id "board1"
        /// reads the key "selectedIterationsboard1". This gives each custom board its own stored
        /// list.
        /// </summary>
        public List<string> GetCustomBoardsSelectedIterations(string id)
        {
            return ReadStringList(SelectedIterationsKey + id);
        }

        public List<string> GetCustomBoardsSelectedAreas(string id)
        {
            return ReadStringList(SelectedAreasKey + id);
        }

        public void SetCustomBoardsSelectedIterations(string id, List<string> selectedIterationIds)
        {
            WriteStringList(SelectedIterationsKey + id, selectedIterationIds);
        }

        public void SetCustomBoardsSelectedAreas(string id, List<string> selectedareaIds)
        {
            WriteStringList(SelectedAreasKey + id, selectedareaIds);
        }

        public List<string> CustomBoardsExcludedWorkItemTypes
        {
            get { return ReadStringList(CustomBoardsExcludedWorkItemTypesKey); }
            set { WriteStringList(CustomBoardsExcludedWorkItemTypesKey, value); }
        }
        
        /// <summary>
        /// Defaults to false when unset, as DisplayFeatureLinks also does.
        /// </summary>
        public bool RetainSelectionAcrossBoards
        {
            get { return ReadSetting(RetainSelectionAcrossBoardsKey, false); }
            set { WriteSetting(RetainSelectionAcrossBoardsKey, value); }
        }

        /// <summary>
        /// Stored as a global user setting rather than a per-board one. Hiding records the current
        /// version, and the dialog then stays hidden until the version string changes; showing
        /// clears it.
        /// </summary>
        public bool ProductBacklogShowWelcomeDialog
        {
            // With nothing stored, the read yields null (the default passed below), which differs
            // from any version string, so the dialog shows.
            get { return ReadUserSetting(ProductBacklogShowWelcomeDialogKey) != TurtleVersion.CurrentVersionString(); }
            // Storing null restores the "show" result above, and storing the current version
            // string makes the getter return false until that string changes.
            set { WriteUserSetting(ProductBacklogShowWelcomeDialogKey, value ? null : TurtleVersion.CurrentVersionString()); }
        }

        public ProductBacklogView ProductBacklogView
        {
            // The enum default is passed through as typed, so converting whatever is stored back
            // to ProductBacklogView depends on the storage implementation.
            get { return ReadSetting(ProductBacklogViewSessionKey, ProductBacklogView.Default); }
            set { WriteSetting(ProductBacklogViewSessionKey, value); }
        }

        public TreeOrientation ProductBacklogTreeOrientation
        {
            get { return ReadSetting(ProductBacklogTreeOrientationKey, TreeOrientation.Left); }
            set { WriteSetting(ProductBacklogTreeOrientationKey, value); }
        }

        public TreeGrouping ProductBacklogTreeGrouping
        {
            get { return ReadSetting(ProductBacklogTreeGroupingKey, TreeGrouping.None); }
            set { WriteSetting(ProductBacklogTreeGroupingKey, value); }
        }

        public TreeType SelectedNodeType
        {
            get
            {
                // Read as a string with the default "Iteration". Enum.Parse accepts a member name
                // or its numeric text and throws on anything else.
                var valueAsString = ReadSetting(SelectedNodeTypeKey, nameof(TreeType.Iteration));
                return (TreeType)Enum.Parse(typeof(TreeType), valueAsString);

            }
            // The setter hands over the enum value itself, and the storage decides its text form,
            // which the getter above must be able to parse.
            set { WriteSetting(SelectedNodeTypeKey, value); }
        }

        /// <summary>
        /// This is the only bool setting here that defaults to true, so quick add is visible until
        /// the user hides it.
        /// </summary>
        public bool QuickAddVisibleState
        {
            get { return ReadSetting(QuickAddVisibleStateKey, true); }
            set { WriteSetting(QuickAddVisibleStateKey, value); }
        }

        public string QuickAddParentWorkItemType
        {
            get { return ReadSetting(QuickAddParentWorkItemTypeKey, string.Empty); }
            set { WriteSetting(QuickAddParentWorkItemTypeKey, value); }
        }

        public string QuickAddChildWorkItemType
        {
            get { return ReadSetting(QuickAddChildWorkItemTypeKey, string.Empty); }
            set { WriteSetting(QuickAddChildWorkItemTypeKey, value); }
        }

        public string ActiveUser
        {
            get { return ReadSetting(ActiveUserKey, "*"); }
            set { WriteSetting(ActiveUserKey, value); }
        }
        public string ActiveTeam
        {
            get { return ReadSetting(ActiveTeamKey, string.Empty); }
            set { WriteSetting(ActiveTeamKey, value); }
        }
        /// <summary>
        /// Defaults to page 0, unlike the board id properties, which default to -1.
        /// </summary>
        public int EstimationBoardCurrentPage
        {
            get { return ReadSetting(EstimationBoardCurrentPageKey, 0); }
            set { WriteSetting(EstimationBoardCurrentPageKey, value); }
        }

        public int EstimationBoardIterationId
        {
            get { return ReadSetting(EstimationBoardIterationIdKey, -1); }
            set { WriteSetting(EstimationBoardIterationIdKey, value); }
        }

        public int EstimationBoardAreaId
        {
            get { return ReadSetting(EstimationBoardAreaIdKey, -1); }
            set { WriteSetting(EstimationBoardAreaIdKey, value); }
        }
        public int ProductManagementIterationId
        {
            get { return ReadSetting(ProductManagementIterationIdKey, -1); }
            set { WriteSetting(ProductManagementIterationIdKey, value); }
        }

        public int ProductManagementAreaId
        {
            get { return ReadSetting(ProductManagementAreaIdKey, -1); }
            set { WriteSetting(ProductManagementAreaIdKey, value); }
        }

        public List<string> ProductManagementExcludedWorkItemStates
        {
            get { return ReadStringList(ProductManagementExcludedWorkItemStatesKey); }
            set { WriteStringList(ProductManagementExcludedWorkItemStatesKey, value); }
        }

        /// <summary>
        /// The defaults apply only when no value is stored at all. After any write, even of an
        /// empty list, the stored string is used instead.
        /// </summary>
        public List<string> ReadPlanningBoardFilters(params string[] defaultFilters)
        {
            return ReadStringList(PlanningBoardSelectedFiltersKey, defaultFilters);
        }

        /// <summary>
        /// With no defaults passed, an unset value yields an empty list.
        /// </summary>
        public List<string> ReadFastTrackBoardFilters()
        {
            return ReadStringList(FastTrackBoardSelectedFiltersKey);
        }

        public List<string> ReadTaskBoardFilters()
        {
            return ReadStringList(TaskBoardSelectedFiltersKey);
        }

        public bool DisplayFeatureLinks
        {
            get { return ReadSetting(DisplayFeatureLinksKey, false); }
            set { WriteSetting(DisplayFeatureLinksKey, value); }
        }

        public void WritePlanningBoardFilters(List<string> filterTypes)
        {
            WriteStringList(PlanningBoardSelectedFiltersKey, filterTypes);
        }

        public void WriteTaskBoardFilters(List<string> filterTypes)
        {
            WriteStringList(TaskBoardSelectedFiltersKey, filterTypes);
        }

        public void WriteFastTrackBoardFilters(List<string> filterTypes)
        {
            WriteStringList(FastTrackBoardSelectedFiltersKey, filterTypes);
        }

        /// <summary>
        /// Accepts any object, and the storage determines how it is represented. The typed getters
        /// rely on ReadUserSetting converting it back.
        /// </summary>
        protected void WriteSetting(string settingName, object value)
        {
            storage.WriteUserSetting(settingName, value);
        }

        /// <summary>
        /// T is inferred from the default value's type, which sets the return type. An explicit
        /// (string)null default therefore yields string.
        /// </summary>
        protected T ReadSetting<T>(string settingName, T defaultValue)
        {
            return storage.ReadUserSetting(settingName, defaultValue);
        }

        /// <summary>
        /// Uses the global user scope rather than per-user settings, with a null default, so
        /// "nothing stored" reaches the caller as null.
        /// </summary>
        private string ReadUserSetting(string settingName)
        {
            return storage.ReadGlobalUserSetting(settingName, null);
        }


        private void WriteUserSetting(string settingName, string value)
        {
            storage.WriteGlobalUserSetting(settingName, value);
        }

        protected void ClearSettings(string key)
        {
            storage.ClearSystemSettings(key);
        }

        private List<int> ReadIntList(string settingName)
        {
            var settingValue = ReadSetting(settingName, string.Empty);
            var result = new List<int>();
            if (string.IsNullOrEmpty(settingValue))
                return result;
            var items = settingValue.Split(',').ToList();
            items.RemoveAll(string.IsNullOrEmpty);
            if (items.Count > 0) result.AddRange(items.Select(int.Parse));
            return result;
        }

        /// <summary>
        /// Stored "A,B" gives ["A","B"]. A missing value gives a new list copied from
        /// defaultValues, or an empty list when none are passed. A stored empty string gives a list
        /// holding one empty string, not an empty list.
        /// </summary>
        private List<string> ReadStringList(string settingName, params string[] defaultValues)
        {
            var value = ReadSetting(settingName, (string)null);

            if (value == null) return new List<string>(defaultValues);
            return value.Split(',').ToList();
        }


        private void WriteIntList(string propertyName, List<int> values)
        {
            WriteSetting(propertyName,
                string.Join(",", values.ConvertAll(i => i.ToString(System.Globalization.CultureInfo.InvariantCulture)).ToArray()));
        }

        /// <summary>
        /// Elements are joined with commas and not escaped, so an element that contains a comma
        /// comes back from ReadStringList as two elements. A null list throws here.
        /// </summary>
        private void WriteStringList(string settingName, List<string> value)
        {
            WriteSetting(settingName, string.Join(",", value.ToArray()));
        }
    }
}
