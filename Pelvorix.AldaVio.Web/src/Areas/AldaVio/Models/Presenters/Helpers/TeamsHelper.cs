/*
 * Builds drop-down items for the teams that the team configuration service finds in a project.
 * Each item shows the team name, and its value is the string form of the team identity's
 * TeamFoundationId.
 */
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Services.Team;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Helpers
{
    public class TeamsHelper
    {
        public static List<SelectListItem> ConvertTeamsToSelectListItems(ITeamConfigurationService teamConfigurationService, Project project, string selectedTeam)
        {
            var teams = teamConfigurationService.FindTeams(project);
            return teams.Select(t => new SelectListItem
            {
                Text = t.Name,
                Value = t.Identity.TeamFoundationId.ToString(),
                Selected = string.Equals(t.Identity.TeamFoundationId.ToString(), selectedTeam, StringComparison.InvariantCultureIgnoreCase)
            }).ToList();
        }
    }
}
