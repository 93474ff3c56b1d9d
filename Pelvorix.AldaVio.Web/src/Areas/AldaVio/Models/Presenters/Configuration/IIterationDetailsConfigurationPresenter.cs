/*
 * Builds the iteration details configuration view model from a root backlog and a list of
 * backlogs.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Configuration;
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Configuration
{
    public interface IIterationDetailsConfigurationPresenter
    {
        IterationDetailsConfigurationViewModel GetIterationDetailsConfigurationViewModel(Backlog rootBacklog, List<Backlog> backlogs);
    }
}
