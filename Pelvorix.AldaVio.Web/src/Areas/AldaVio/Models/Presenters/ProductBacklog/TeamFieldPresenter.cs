/*
 * Maps team fields to view models in input order, flagging the one that matches the context's
 * current team field with the "selectedBacklog" CSS class.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;
using Pelvorix.AldaVio.Domain.Models.Context;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.ProductBacklog
{
    public class TeamFieldPresenter : ITeamFieldPresenter
    {
        private readonly IApplicationContext applicationContext;

        public TeamFieldPresenter(IApplicationContext applicationContext)
        {
            this.applicationContext = applicationContext;
        }

        public IEnumerable<TeamFieldViewModel> GetTeamFieldsViewModels(IEnumerable<TeamField> teamFields)
        {
            var currentTeamField = applicationContext.Project.TeamField;

            var teamFieldViewModels = new List<TeamFieldViewModel>();
            foreach (TeamField teamField in teamFields)
            {
                var teamFieldViewModel = new TeamFieldViewModel
                {
                    Value = teamField.Value,
                    SelectedCssClass = currentTeamField == teamField.Value ? "selectedBacklog" : string.Empty
                };

                teamFieldViewModels.Add(teamFieldViewModel);
            }

            return teamFieldViewModels;
        }
    }
}
