/*
 * Base for presenters that turn backlog items into card view models. Each card mixes the item's
 * own data with configuration engine lookups: type color, state color, delete permission, custom
 * field sections and decimal precision. Subclasses supply only the allowed-columns string for a
 * given board, through GetAllowedColumns. GetCardItemViewModels maps items lazily, so cards are
 * built only when the result is enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.Common;
using Pelvorix.AldaVio.Domain.Extensions;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Domain.Services.Configuration.CardItems;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.FastTrack;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.TaskBoard;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.TaskBoard;


namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters
{
  public abstract class CardItemPresenterBase : ICardItemPresenter
  {
    protected readonly IConfigurationEngine configurationEngine;

    protected CardItemPresenterBase(IConfigurationEngine configurationEngine)
    {
      this.configurationEngine = configurationEngine;
    }

    public IEnumerable<CardItemViewModel> GetCardItemViewModels(FastTrackBoard fastTrackBoard,
        BacklogItems backlogItems,  List<string> typesAllowingChildren)
    {
      // Select is deferred: every enumeration of the result builds the cards again and repeats the
      // configuration engine calls.
      return backlogItems.Select(bi => GetCardItemViewModel(fastTrackBoard, bi, typesAllowingChildren));
    }

    public CardItemViewModel GetCardItemViewModel(FastTrackBoard fastTrackBoard, IBacklogItem backlogItem,
        List<string> typesAllowingChildren)
    {
      var vm = new CardItemViewModel();
      vm.Id = backlogItem.Id;
      vm.IdTooltip = string.Format("{0} {1}", Resources.ViewItemDetails, backlogItem.Id);
      vm.Title = backlogItem.Title;
      vm.Color = configurationEngine.GetColorFor(backlogItem.BacklogItemType.Name);
      vm.CustomFields = GetCustomFields(backlogItem);
      vm.AllowedColumns = GetAllowedColumns(fastTrackBoard, backlogItem);
      vm.TypeDescription = backlogItem.BacklogItemType.Description;
      vm.StateColor = configurationEngine.GetStateColor(backlogItem);
      vm.StateTooltip = backlogItem.State;
      // Only a top-level item can take children, and only if its type name is in the given list. A
      // child item of an allowed type still gets false.
      vm.AllowsChildren = !backlogItem.IsChild && typesAllowingChildren.Contains(backlogItem.BacklogItemType.Name);
      vm.CanDelete = configurationEngine.CanBeDeleted(backlogItem);
      vm.AssignedTo = backlogItem.AssignedTo;
      vm.State = backlogItem.State;
      vm.WorkItemType = backlogItem.BacklogItemType.Name;
      // The done class is set when IsNotDone is false, and the in-progress class when IsInProgress
      // is true.
      vm.DoneCssClass = backlogItem.IsNotDone ? string.Empty : "workItemDone";
      vm.InProgressCssClass = backlogItem.IsInProgress ? "workItemInProgress" : string.Empty;
      vm.IsBlocked = backlogItem.IsBlocked();
      // This compares exact runtime types, so only instances of FastTrackCardItemPresenter itself
      // get "showExpedite". A class derived from it would get an empty string.
      vm.ExpediteCss = GetType() == typeof(FastTrackCardItemPresenter) ? "showExpedite" : "";
      return vm;
    }
    
    /// <summary>
    /// Creates one custom field for each card section configured for the item's type, in section
    /// order. Each field is found by the section's reference name, and the list's capacity is set
    /// to the number of sections.
    /// </summary>
    List<CustomFieldViewModel> GetCustomFields(IBacklogItem backlogItem)
    {
      var sections = configurationEngine.GetTaskBoardCardSections(backlogItem.BacklogItemType);
      var customFieldViewModels = new List<CustomFieldViewModel>(sections.Count);

      foreach (Section section in sections)
      {
        var f = backlogItem.Fields[section.ReferenceName];
        // One editable flag drives both UseSections and the "editable" CSS class, so the two
        // always agree.
        var editable = configurationEngine.IsFieldEditable(f);
        var vm = new CustomFieldViewModel
        {
          Label = section.FormatLabel(f.Name),
          Value = f.FormatValue(),
          Units = section.Unit,
          HelpText = f.HelpText,
          UseSections = editable,
          EditableCssClass = editable ? "editable" : string.Empty,
          ReferenceName = f.ReferenceName,
          DecimalPrecision = configurationEngine.DecimalPrecision(f)
        };

        customFieldViewModels.Add(vm);
      }

      return customFieldViewModels;
    }

    /// <summary>
    /// Implementations return the string that becomes the card's AllowedColumns for the given
    /// board.
    /// </summary>
    protected abstract string GetAllowedColumns(FastTrackBoard fastTrackBoard, IBacklogItem backlogItem);
    
  }
}
