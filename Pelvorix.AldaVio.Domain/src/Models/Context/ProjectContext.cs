using System.Collections.Generic;
using Pelvorix.AldaVio.Domain.Projects;

namespace Pelvorix.AldaVio.Domain.Models.Context
{
    /// <summary>
    /// The project, team, iteration and area that the user works in. Objects are kept in the
    /// session; the selected iteration, area and team field are user settings of the current board,
    /// or of the product backlog for every board when the selection is kept across boards.
    /// </summary>
    public class ProjectContext : IProjectContext
    {
        private const string CurrentBacklogsSessionKey = "CurrentBacklogs";
        private const string CurrentProjectSessionKey = "CurrentProject";
        private const string CurrentBacklogSessionKey = "CurrentBacklog";
        private const string RootBacklogSessionKey = "RootBacklog";
        private const string CurrentAreaSessionKey = "CurrentArea";
        private const string RootAreaSessionKey = "RootArea";
        private const string ActiveTeamSessionKey = "ActiveTeam";
        private const string CurrentBacklogItemsSessionKey = "CurrentBacklogItems";

        private readonly IApplicationContext applicationContext;

        public ProjectContext(IApplicationContext applicationContext)
        {
            this.applicationContext = applicationContext;
        }

        private UserSettings Settings
        {
            get { return applicationContext.UserSettings; }
        }

        /// <summary>
        /// When the selection is kept across boards, every board reads and writes the planning
        /// board's settings.
        /// </summary>
        private BoardType Board
        {
            get { return Settings.RetainSelectionAcrossBoards ? BoardType.PlanningBoard : applicationContext.View.BoardType; }
        }

        public Dictionary<int, Backlog> CurrentBacklogs
        {
            // A new empty dictionary is passed as the default on each read when none is stored.
            get { return applicationContext.GetPropertyOrDefault(CurrentBacklogsSessionKey, new Dictionary<int, Backlog>()); }
            set { applicationContext.SetProperty(CurrentBacklogsSessionKey, value); }
        }

        public IProject CurrentProject
        {
            get { return applicationContext.GetObjectProperty<IProject>(CurrentProjectSessionKey); }
            set { applicationContext.SetProperty(CurrentProjectSessionKey, value); }
        }

        public Backlog CurrentBacklog
        {
            get { return applicationContext.GetObjectProperty<Backlog>(CurrentBacklogSessionKey); }
            set { applicationContext.SetProperty(CurrentBacklogSessionKey, value); }
        }

        public Backlog RootBacklog
        {
            get { return applicationContext.GetObjectProperty<Backlog>(RootBacklogSessionKey); }
            set { applicationContext.SetProperty(RootBacklogSessionKey, value); }
        }

        public Area CurrentArea
        {
            get { return applicationContext.GetObjectProperty<Area>(CurrentAreaSessionKey); }
            set { applicationContext.SetProperty(CurrentAreaSessionKey, value); }
        }

        public Area RootArea
        {
            get { return applicationContext.GetObjectProperty<Area>(RootAreaSessionKey); }
            set { applicationContext.SetProperty(RootAreaSessionKey, value); }
        }

        public BacklogItems CurrentBacklogItems
        {
            get { return applicationContext.GetObjectProperty<BacklogItems>(CurrentBacklogItemsSessionKey); }
            set { applicationContext.SetProperty(CurrentBacklogItemsSessionKey, value); }
        }

        public string ActiveTeam
        {
            get { return applicationContext.GetObjectProperty<string>(ActiveTeamSessionKey); }
            set { applicationContext.SetProperty(ActiveTeamSessionKey, value); }
        }

        /// <summary>
        /// The active user and the retain flag are user settings, not session values.
        /// </summary>
        public string ActiveUser
        {
            get { return Settings.ActiveUser; }
            set { Settings.ActiveUser = value; }
        }

        public bool RetainSelectionAcrossBoards
        {
            get { return Settings.RetainSelectionAcrossBoards; }
            set { Settings.RetainSelectionAcrossBoards = value; }
        }

        /// <summary>
        /// Each board keeps its own iteration. CustomBoards uses the fast-track settings, and the
        /// planning board and any other board type use the planning board's.
        /// </summary>
        public int IterationId
        {
            get
            {
                switch (Board)
                {
                    case BoardType.TaskBoard: return Settings.TaskBoardIterationId;
                    case BoardType.CustomBoards: return Settings.FastTrackBoardIterationId;
                    case BoardType.Daily: return Settings.DailyIterationId;
                    case BoardType.EstimationBoard: return Settings.EstimationBoardIterationId;
                    case BoardType.ProductManagement: return Settings.ProductManagementIterationId;
                    default: return Settings.PlanningBoardIterationId;
                }
            }
            // The setter must map boards exactly as the getter does, or a value written for one
            // board is read back from another.
            set
            {
                switch (Board)
                {
                    case BoardType.TaskBoard: Settings.TaskBoardIterationId = value; break;
                    case BoardType.CustomBoards: Settings.FastTrackBoardIterationId = value; break;
                    case BoardType.Daily: Settings.DailyIterationId = value; break;
                    case BoardType.EstimationBoard: Settings.EstimationBoardIterationId = value; break;
                    case BoardType.ProductManagement: Settings.ProductManagementIterationId = value; break;
                    default: Settings.PlanningBoardIterationId = value; break;
                }
            }
        }

        /// <summary>
        /// The mapping is the same as for iterations, and both switches here must stay in step.
        /// </summary>
        public int AreaId
        {
            get
            {
                switch (Board)
                {
                    case BoardType.TaskBoard: return Settings.TaskBoardAreaId;
                    case BoardType.CustomBoards: return Settings.FastTrackBoardAreaId;
                    case BoardType.Daily: return Settings.DailyAreaId;
                    case BoardType.EstimationBoard: return Settings.EstimationBoardAreaId;
                    case BoardType.ProductManagement: return Settings.ProductManagementAreaId;
                    default: return Settings.PlanningBoardAreaId;
                }
            }
            set
            {
                switch (Board)
                {
                    case BoardType.TaskBoard: Settings.TaskBoardAreaId = value; break;
                    case BoardType.CustomBoards: Settings.FastTrackBoardAreaId = value; break;
                    case BoardType.Daily: Settings.DailyAreaId = value; break;
                    case BoardType.EstimationBoard: Settings.EstimationBoardAreaId = value; break;
                    case BoardType.ProductManagement: Settings.ProductManagementAreaId = value; break;
                    default: Settings.PlanningBoardAreaId = value; break;
                }
            }
        }

        /// <summary>
        /// Only the task board, custom boards and daily have their own team field. The estimation
        /// and product management boards share the planning board's.
        /// </summary>
        public string TeamField
        {
            get
            {
                switch (Board)
                {
                    case BoardType.TaskBoard: return Settings.TaskBoardTeamField;
                    case BoardType.CustomBoards: return Settings.FastTrackBoardTeamField;
                    case BoardType.Daily: return Settings.DailyTeamField;
                    default: return Settings.PlanningBoardTeamField;
                }
            }
            // This must match the getter's mapping, including the shared planning board default.
            set
            {
                switch (Board)
                {
                    case BoardType.TaskBoard: Settings.TaskBoardTeamField = value; break;
                    case BoardType.CustomBoards: Settings.FastTrackBoardTeamField = value; break;
                    case BoardType.Daily: Settings.DailyTeamField = value; break;
                    default: Settings.PlanningBoardTeamField = value; break;
                }
            }
        }
    }
}
