/*
 * Stores the board view choices for the current user. Most values go through the application
 * context's property store under fixed keys, each with its own default when nothing is stored. The
 * Quick Add settings, the selected node type and the feature-link flag instead read and write the
 * user settings object on the same context. Every getter reads the backing store on each call and
 * keeps no copy, so a value set on one instance is visible to any other instance built over the
 * same application context.
 */
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Pelvorix.AldaVio.Domain.Models.Context
{
    /// <summary>
    /// How the user views the boards: kept in the session, or in the user settings where those
    /// hold it.
    /// </summary>
    public class ViewContext : IViewContext
    {
        /// <summary>
        /// These strings are the storage keys. Renaming one leaves any value stored under the old
        /// key unread, and the property falls back to its default.
        /// </summary>
        private const string BoardTypeSessionKey = "BoardType";
        private const string TaskBoardParentsViewSessionKey = "TaskBoardParentsView";
        private const string FastTrackParentsViewSessionKey = "FastTrackParentsView";
        private const string PlanningBoardParentsViewSessionKey = "PlanningBoardParentsView";
        private const string PlanningBoardIterationViewSessionKey = "PlanningBoardIterationView";
        private const string PlanningBoardAreaViewSessionKey = "PlanningBoardAreaView";
        private const string CurrentStackSessionKey = "CurrentStack";
        private const string SelectedTabSessionKey = "SelectedTab";
        private const string TaskBoardCurrentPageSessionKey = "TaskBoardCurrentPage";
        private const string DashboardContextSessionKey = "DashboardContext";
        private const string DashboardTvModeSessionKey = "DashboardTvMode";
        private const string ProductBacklogSplitterSizeSessionKey = "ProductBacklogSplitterSize";

        /// <summary>
        /// Holds the shared store behind every property. No state of its own is kept here.
        /// </summary>
        private readonly IApplicationContext applicationContext;

        public int TaskBoardCurrentPage
        {
            // Reads the page through GetIntProperty with the arguments 1 and 0. The setter stores
            // any int as given, without a range check.
            get { return applicationContext.GetIntProperty(TaskBoardCurrentPageSessionKey, 1, 0); }
            set { applicationContext.SetProperty(TaskBoardCurrentPageSessionKey, value); }
        }

        public BoardType BoardType
        {
            // When nothing has been stored yet, the planning board is reported as the current
            // board type.
            get { return applicationContext.GetPropertyOrDefault(BoardTypeSessionKey, BoardType.PlanningBoard); }
            set { applicationContext.SetProperty(BoardTypeSessionKey, value); }
        }

        public ParentsView TaskBoardParentsView
        {
            // When no value is stored, a new ParentsView is built on each read. Changes made to
            // that instance are only stored if it is assigned back through the setter.
            get { return applicationContext.GetPropertyOrDefault(TaskBoardParentsViewSessionKey, new ParentsView()); }
            set { applicationContext.SetProperty(TaskBoardParentsViewSessionKey, value); }
        }

        public ParentsView FastTrackParentsView
        {
            get { return applicationContext.GetPropertyOrDefault(FastTrackParentsViewSessionKey, new ParentsView()); }
            set { applicationContext.SetProperty(FastTrackParentsViewSessionKey, value); }
        }

        public ParentsView PlanningBoardParentsView
        {
            get { return applicationContext.GetPropertyOrDefault(PlanningBoardParentsViewSessionKey, new ParentsView()); }
            set { applicationContext.SetProperty(PlanningBoardParentsViewSessionKey, value); }
        }

        public IterationsView PlanningBoardIterationView
        {
            get { return applicationContext.GetPropertyOrDefault(PlanningBoardIterationViewSessionKey, new IterationsView()); }
            set { applicationContext.SetProperty(PlanningBoardIterationViewSessionKey, value); }
        }

        public AreasView PlanningBoardAreaView
        {
            get { return applicationContext.GetPropertyOrDefault(PlanningBoardAreaViewSessionKey, new AreasView()); }
            set { applicationContext.SetProperty(PlanningBoardAreaViewSessionKey, value); }
        }

        public int CurrentStack
        {
            // Uses the same GetIntProperty call and arguments as TaskBoardCurrentPage, under its
            // own key.
            get { return applicationContext.GetIntProperty(CurrentStackSessionKey, 1, 0); }
            set { applicationContext.SetProperty(CurrentStackSessionKey, value); }
        }

        public SidePanelTab SelectedTab
        {
            get { return applicationContext.GetPropertyOrDefault(SelectedTabSessionKey, SidePanelTab.Backlog); }
            set { applicationContext.SetProperty(SelectedTabSessionKey, value); }
        }

        public Node.TreeType SelectedNodeType
        {
            // Unlike the keyed properties above, this one goes straight to the user settings, as
            // do the Quick Add values and DisplayFeatureLinks.
            get { return applicationContext.UserSettings.SelectedNodeType; }
            set { applicationContext.UserSettings.SelectedNodeType = value; }
        }

        public bool QuickAddVisibleState
        {
            get { return applicationContext.UserSettings.QuickAddVisibleState; }
            set { applicationContext.UserSettings.QuickAddVisibleState = value; }
        }

        public string QuickAddParentWorkItemType
        {
            get { return applicationContext.UserSettings.QuickAddParentWorkItemType; }
            set { applicationContext.UserSettings.QuickAddParentWorkItemType = value; }
        }

        public string QuickAddChildWorkItemType
        {
            get { return applicationContext.UserSettings.QuickAddChildWorkItemType; }
            set { applicationContext.UserSettings.QuickAddChildWorkItemType = value; }
        }

        public DashboardContext DashboardContext
        {
            // Falls back to the personal dashboard when nothing is stored.
            get { return applicationContext.GetPropertyOrDefault(DashboardContextSessionKey, DashboardContext.Personal); }
            set { applicationContext.SetProperty(DashboardContextSessionKey, value); }
        }

        public bool DashboardTvMode
        {
            // TV mode is off until it is set.
            get { return applicationContext.GetPropertyOrDefault(DashboardTvModeSessionKey, false); }
            set { applicationContext.SetProperty(DashboardTvModeSessionKey, value); }
        }

        public int ProductBacklogSplitterSize
        {
            // A stored size of 0 and a missing value read the same.
            get { return applicationContext.GetPropertyOrDefault(ProductBacklogSplitterSizeSessionKey, 0); }
            set { applicationContext.SetProperty(ProductBacklogSplitterSizeSessionKey, value); }
        }

        public bool DisplayFeatureLinks
        {
            get { return applicationContext.UserSettings.DisplayFeatureLinks; }
            set { applicationContext.UserSettings.DisplayFeatureLinks = value; }
        }

        /// <summary>
        /// The context is kept as given and is first used on the first property access.
        /// </summary>
        public ViewContext(IApplicationContext applicationContext)
        {
            this.applicationContext = applicationContext;
        }
    }
}
