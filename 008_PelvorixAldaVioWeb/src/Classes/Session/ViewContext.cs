using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Services.Caching;

namespace Pelvorix.AldaVio.Web.Classes.Session
{
    public class ViewContext : IViewContext
    {
        private const string BoardTypeSessionKey = "BoardType";
        private const string TaskBoardParentsViewSessionKey = "TaskBoardParentsView";
        private const string PlanningBoardParentsViewSessionKey = "PlanningBoardParentsView";
        private const string PlanningBoardIterationViewSessionKey = "PlanningBoardIterationView";
        private const string CurrentStackSessionKey = "CurrentStack";
        private const string SelectedTabSessionKey = "SelectedTab";
        private const string ReadOnlySessionKey = "CanWrite";
        private const string TaskBoardCurrentPageSessionKey = "TaskBoardCurrentPage";

        private readonly IUserContext userContext;

        public bool CanWrite
        {
            get { return userContext.GetPropertyOrDefault(ReadOnlySessionKey, false); }
            set { userContext.SetProperty(ReadOnlySessionKey, value); }
        }

        public int TaskBoardCurrentPage
        {
            get { return userContext.GetPropertyOrDefault(TaskBoardCurrentPageSessionKey, 1); }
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

        public int CurrentStack
        {
            get { return userContext.GetIntProperty(CurrentStackSessionKey, 1, 0); }
            set { userContext.SetProperty(CurrentStackSessionKey, value); }
        }

        public SidePanelTab SelectedTab
        {
            get { return userContext.GetPropertyOrDefault(SelectedTabSessionKey, SidePanelTab.Iteration); }
            set { userContext.SetProperty(SelectedTabSessionKey, value); }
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

        public ViewContext(IUserContext userContext)
        {
            this.userContext = userContext;
        }
    }
}
