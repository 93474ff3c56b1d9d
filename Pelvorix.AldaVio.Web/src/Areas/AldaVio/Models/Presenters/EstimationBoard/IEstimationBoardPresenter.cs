/*
 * Builds estimation board view models: the whole board from item sets keyed by double values, one
 * page from a single item set, and the settings editor from iteration and area ids.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.EstimationBoard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.EstimationBoard
{
   public interface IEstimationBoardPresenter
   {
      EstimationBoardViewModel GetEstimationBoardViewModel(Dictionary<double, BacklogItems> backlogItems);
      PageViewModel GetCurrentPageViewModel(BacklogItems backlogItems);
      SettingsEditorViewModel GetSettingsEditorViewModel(int selectedIterationId, int selectedAreaId);
   }
}
