using System.Collections.Generic;
using Pelvorix.AldaVio.Projects;
using Pelvorix.AldaVio.Settings;

namespace Pelvorix.AldaVio.Models.Context
{
    /// <summary>
    /// Holder of all value used in the project to do all requests.
    /// </summary>
    public interface IProjectContext
    {
        /// <summary>
        /// Take all backlogs about the actual project.
        /// </summary>
        Dictionary<int, Backlog> CurrentBacklogs { get; set; }

        /// <summary>
        /// Take the current project.
        /// </summary>
        Projects.IProject CurrentProject { get; set; }

        /// <summary>
        /// current Team setting.
        /// </summary>
        TeamSetting CurrentTeam { get; set; }

        /// <summary>
        /// Take the current backlog.
        /// </summary>
        Backlog CurrentBacklog { get; set; }

        /// <summary>
        /// Take the root backlog.
        /// </summary>
        Backlog RootBacklog { get; set; }

        /// <summary>
        /// Take the current area.
        /// </summary>
        Area CurrentArea { get; set; }

        /// <summary>
        /// Take the root area
        /// </summary>
        Area RootArea { get; set; }

        /// <summary>
        /// Take current backlog items.
        /// </summary>
        BacklogItems CurrentBacklogItems { get; set; }

        /// <summary>
        /// Indicates the active team's name.
        /// NOTE: Null if user do not participate on any team in this project
        /// </summary>
        string ActiveTeam { get; set; }

        /// <summary>
        /// The name of this user.
        /// </summary>
        string ActiveUser { get; set; }

        /// <summary>
        /// Contextual area id.
        /// </summary>
        int AreaId { get; set; }

        /// <summary>
        /// Contextual iteration id.
        /// </summary>
        int IterationId { get; set; }

        /// <summary>
        /// Indicates if the context requires to get all items in any state or any type.
        /// </summary>
        bool ShowAllItems { get; set; }

        /// <summary>
        /// Indicates if the context requires to keep the backlog item selected while changing backlog.
        /// </summary>
        bool RetainSelectionAcrossBoards { get; set; }
    }
}
