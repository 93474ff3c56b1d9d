using System.Collections.Generic;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Settings;
using Pelvorix.AldaVio.Models.Context;

namespace Pelvorix.AldaVio.Web.Classes
{
    /// <summary>
    /// The older pages' per-user context, which the domain's IApplicationContext succeeds: the
    /// signed-in user's moniker and connection, the project, view and settings that the pages keep,
    /// and the favourite iterations and areas.
    /// </summary>
    public interface IUserContext
    {
        Moniker CurrentMoniker { get; set; }

        IUserProjectContext Project { get; }

        IUserViewContext View { get; }

        IUserSettings UserSettings { get; }

        IFiltersContext Filters { get; }

        IFavoritesContext Favorites { get; }

        WorkItemStore WorkItemStore { get; set; }

        TfsTeamProjectCollection TeamProjectCollection { get; set; }

        bool IsFavoriteArea(int areaId);

        bool IsFavoriteIteration(int iterationId);
    }

    /// <summary>
    /// The domain's project context, with the team and the show-all choice of the older pages.
    /// </summary>
    public interface IUserProjectContext : IProjectContext
    {
        TeamSetting CurrentTeam { get; set; }

        bool ShowAllItems { get; set; }
    }

    /// <summary>
    /// What the older boards show: the board, the user's rights, the card stack and page, the side
    /// panel and the collapsed parents and expanded iterations.
    /// </summary>
    public interface IUserViewContext
    {
        BoardType BoardType { get; set; }

        bool CanWrite { get; set; }

        int CurrentStack { get; set; }

        int TaskBoardCurrentPage { get; set; }

        SidePanelTab SelectedTab { get; set; }

        bool QuickAddVisibleState { get; }

        Node.TreeType SelectedNodeType { get; set; }

        Session.ParentsView TaskBoardParentsView { get; }

        Session.ParentsView PlanningBoardParentsView { get; }

        Session.IterationsView PlanningBoardIterationView { get; }
    }

    /// <summary>
    /// The user's settings that the older boards read and write.
    /// </summary>
    public interface IUserSettings
    {
        List<int> ExcludedFavoriteIterations { get; set; }

        List<int> ExcludedFavoriteAreas { get; set; }

        List<string> PlanningBoardExcludedWorkItemTypes { get; set; }

        List<string> TaskBoardExcludedWorkItemTypes { get; set; }

        int EstimationZoneCurrentPage { get; set; }

        CardViewType CardView { get; }

        int CardsPerPage { get; set; }

        int CardsPerStack { get; }

        string ActiveUser { get; }

        string ActiveTeam { get; set; }
    }
}
