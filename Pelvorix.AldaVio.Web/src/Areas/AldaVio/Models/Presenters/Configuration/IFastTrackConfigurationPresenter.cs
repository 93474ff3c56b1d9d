/*
 * Builds fast-track configuration view models from boards and workflow state lists keyed by
 * string. One overload also takes a selected board string, and the column method builds the view
 * model for one column at a given index.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Configuration;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Configuration
{
    public interface IFastTrackConfigurationPresenter
    {
        FastTrackViewModel GetFastTrackConfiguration(List<FastTrackBoard> fastTrackBoards, Dictionary<string, List<string>> workflowStates);
        FastTrackViewModel GetFastTrackConfiguration(List<FastTrackBoard> fastTrackBoards, Dictionary<string, List<string>> workflowStates, string selectedBoard);
        FastTrackColumnConfigurationViewModel GetFastTrackColumnConfigurationViewModel(FastTrackColumn fastTrackColumn, int columnIndex, Dictionary<string, List<string>> workflowStates);
    }
}
