using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Pelvorix.AldaVio.Domain.Models.Context
{
    /// <summary>
    /// How the user views the boards: kept in the session, or in the user settings where those
    /// hold it.
    /// </summary>
    public class ViewContext : IViewContext
    {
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

        private readonly IApplicationContext userContext;

        public int TaskBoardCurrentPage
        {
            get { return userContext.GetIntProperty(TaskBoardCurrentPageSessionKey, 1, 0); }
            set { userContext.SetProperty(TaskBoardCurrentPageSessionKey, value); }
        }

        public BoardType BoardType
        {
            get { return userContext.GetPropertyOrDefault(BoardTypeSessionKey, BoardType.PlanningBoard); }
            set { userContext.SetProperty(BoardTypeSessionKey, value); }
        }

        public ParentsView TaskBoardParentsView
        {
            get { return userContext.GetPropertyOrDefault(TaskBoardParentsViewSessionKey, new ParentsView()); }
            set { userContext.SetProperty(TaskBoardParentsViewSessionKey, value); }
        }

        public ParentsView FastTrackParentsView
        {
            get { return userContext.GetPropertyOrDefault(FastTrackParentsViewSessionKey, new ParentsView()); }
            set { userContext.SetProperty(FastTrackParentsViewSessionKey, value); }
        }

        public ParentsView PlanningBoardParentsView
        {
            get { return userContext.GetPropertyOrDefault(PlanningBoardParentsViewSessionKey, new ParentsView()); }
            set { userContext.SetProperty(PlanningBoardParentsViewSessionKey, value); }
        }

        public IterationsView PlanningBoardIterationView
        {
            get { return userContext.GetPropertyOrDefault(PlanningBoardIterationViewSessionKey, new IterationsView()); }
            set { userContext.SetProperty(PlanningBoardIterationViewSessionKey, value); }
        }

        public AreasView PlanningBoardAreaView
        {
            get { return userContext.GetPropertyOrDefault(PlanningBoardAreaViewSessionKey, new AreasView()); }
            set { userContext.SetProperty(PlanningBoardAreaViewSessionKey, value); }
        }

        public int CurrentStack
        {
            get { return userContext.GetIntProperty(CurrentStackSessionKey, 1, 0); }
            set { userContext.SetProperty(CurrentStackSessionKey, value); }
        }

        public SidePanelTab SelectedTab
        {
            get { return (SidePanelTab)userContext.GetIntProperty(SelectedTabSessionKey, (int)SidePanelTab.Backlog, (int)SidePanelTab.None); }
            set { userContext.SetProperty(SelectedTabSessionKey, (int)value); }
        }

        public Node.TreeType SelectedNodeType
        {
            get { return userContext.UserSettings.SelectedNodeType; }
            set { userContext.UserSettings.SelectedNodeType = value; }
        }

        public bool QuickAddVisibleState
        {
            get { return userContext.UserSettings.QuickAddVisibleState; }
            set { userContext.UserSettings.QuickAddVisibleState = value; }
        }

        public string QuickAddParentWorkItemType
        {
            get { return userContext.UserSettings.QuickAddParentWorkItemType; }
            set { userContext.UserSettings.QuickAddParentWorkItemType = value; }
        }

        public string QuickAddChildWorkItemType
        {
            get { return userContext.UserSettings.QuickAddChildWorkItemType; }
            set { userContext.UserSettings.QuickAddChildWorkItemType = value; }
        }

        public DashboardContext DashboardContext
        {
            get { return userContext.GetPropertyOrDefault(DashboardContextSessionKey, DashboardContext.Personal); }
            set { userContext.SetProperty(DashboardContextSessionKey, value); }
        }

        public bool DashboardTvMode
        {
            get { return userContext.GetPropertyOrDefault(DashboardTvModeSessionKey, false); }
            set { userContext.SetProperty(DashboardTvModeSessionKey, value); }
        }

        public int ProductBacklogSplitterSize
        {
            get { return userContext.GetPropertyOrDefault(ProductBacklogSplitterSizeSessionKey, 0); }
            set { userContext.SetProperty(ProductBacklogSplitterSizeSessionKey, value); }
        }

        public bool DisplayFeatureLinks
        {
            get { return userContext.UserSettings.DisplayFeatureLinks; }
            set { userContext.UserSettings.DisplayFeatureLinks = value; }
        }

        public ViewContext(IApplicationContext userContext)
        {
            this.userContext = userContext;
        }
    }
}
