/*
 * Builds the popup for adding children under a parent item. It takes the links allowed for the
 * parent's visible work item type and keeps only those whose target type starts in a state that
 * maps to a board column. That check creates a new item of the target type in the current project
 * and reads its column type.
 */
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters
{
  public class ChildItemsPopupPresenter : IChildItemsPopupPresenter
  {
    private readonly IAllowedLinksFactory allowedLinksFactory;
    private readonly IApplicationContext applicationContext;
    private readonly IConfigurationEngine configurationEngine;

    public ChildItemsPopupPresenter(
        IAllowedLinksFactory allowedLinksFactory,
        IApplicationContext applicationContext,
        IConfigurationEngine configurationEngine)
    {
      this.allowedLinksFactory = allowedLinksFactory;
      this.applicationContext = applicationContext;
      this.configurationEngine = configurationEngine;
    }

    public ChildItemsPopupViewModel GetChildItemPopupModel(IBacklogItem parentItem)
    {
      var parentItemType = configurationEngine.GetVisibleWorkItemType(parentItem.BacklogItemType);
      var allowedLinks = allowedLinksFactory.CreateAllowedLinkList(parentItemType);
      // Where is lazy, so the column check runs when the view enumerates AllowedLinks, and again
      // on every later enumeration.
      IEnumerable<AllowedLinkViewModel> columnAllowedOnly = allowedLinks.Where(al => IsInitialStateMappedToColumn(al.WorkItemType));

      return new ChildItemsPopupViewModel
      {
        ParentItem = parentItem,
        AllowedLinks = columnAllowedOnly
      };
    }

    /// <summary>
    /// Creates a temporary backlog item of the type just to read its initial ColumnType. A null or
    /// empty value means the type has no column and is filtered out.
    /// </summary>
    bool IsInitialStateMappedToColumn(string workItemType)
    {
      var item = applicationContext.Project.CurrentProject.CreateBacklogItem(workItemType);
      return !string.IsNullOrEmpty(item.ColumnType);
    }
  }
}
