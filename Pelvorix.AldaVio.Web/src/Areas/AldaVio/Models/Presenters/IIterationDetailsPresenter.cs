/*
 * Builds the iteration details view model from a backlog and fast-track boards, with a
 * sprintGoalOnly flag.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters
{
    public interface IIterationDetailsPresenter
    {
        IterationDetailsViewModel GetIterationDetailsViewModel(Backlog backlog, List<FastTrackBoard> fastTrackBoards, bool sprintGoalOnly);
    }
}
