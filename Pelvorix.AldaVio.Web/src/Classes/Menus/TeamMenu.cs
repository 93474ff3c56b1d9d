/*
 * Builds the Team menu item, labelled with the user context's current team or None. Services are
 * resolved from the client container in the constructor, and the menu is built at once, so the
 * current team at construction time decides both the label and the tick. Its children are one
 * entry per team setting of the given project, then a separator and a None entry. The active
 * choice carries a tick image. Each entry's client action calls TeamManager.selectTeam with the
 * JavaScript-encoded name.
 */
using System.Web;
using Microsoft.TeamFoundation.WebAccess.Controls;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Settings;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;

namespace Pelvorix.AldaVio.Web.Classes.Menus
{
    public class TeamMenu : MenuItem
    {
        readonly IUserContext userContext;
        readonly ITeamSettingsRepository teamSettingRepository;
        readonly Project project;

        public TeamMenu(Project project)
        {
            var container = ClientContainer.Instance;
            userContext = container.Resolve<IUserContext>();
            teamSettingRepository = container.Resolve<ITeamSettingsRepository>();
            container.Resolve<IUserRepository>();

            this.project = project;
            CreateMenu();
        }

        void CreateMenu()
        {
            var activeTeam = userContext.Project.CurrentTeam;
            Id = "Team";
            Text = string.Format(Resources.Team, activeTeam == null ? Resources.None : activeTeam.Name);
            ImageUrl = "~/Resources/Images/spps.gif";
            CreateChildItems(activeTeam);
        }

        void CreateChildItems(TeamSetting activeTeam)
        {
            var teams = teamSettingRepository.FindByProject(project);

            foreach (var team in teams)
                ChildItems.Add(CreateTeamMenuItem(team, activeTeam));

            // When the project has no teams, the menu gets no children at all: no separator and no
            // None entry.
            if (ChildItems.Count == 0)
                return;

            ChildItems.Add(new MenuItem(true));
            ChildItems.Add(CreateNoneMenuItem(activeTeam));
        }

        /// <summary>
        /// Teams are matched to the active team by name, so every setting sharing the active name
        /// is ticked.
        /// </summary>
        static MenuItem CreateTeamMenuItem(TeamSetting team, TeamSetting activeTeam)
        {
            var isSelected = activeTeam != null && team.Name == activeTeam.Name;
            return CreateTeamMenuItem(team.Name, isSelected);
        }

        /// <summary>
        /// None is ticked only when there is no active team.
        /// </summary>
        static MenuItem CreateNoneMenuItem(TeamSetting activeTeam)
        {
            return CreateTeamMenuItem(Resources.None, activeTeam == null);
        }

        /// <summary>
        /// Id and Text are both the display name, so the None entry's Id is the localized None
        /// text. JavaScriptStringEncode escapes quotes, so a name containing an apostrophe stays
        /// inside the single-quoted script argument.
        /// </summary>
        static MenuItem CreateTeamMenuItem(string name, bool selected)
        {
            return new MenuItem
            {
                Id = name, Text = name,
                ImageUrl = selected ? "~/Resources/Images/tick.gif" : string.Empty,
                Action = string.Format("TeamManager.selectTeam('{0}');", HttpUtility.JavaScriptStringEncode(name))
            };
        }
    }
}
