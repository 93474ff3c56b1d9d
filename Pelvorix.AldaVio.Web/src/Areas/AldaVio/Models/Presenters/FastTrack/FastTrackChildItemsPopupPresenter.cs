/*
 * Builds the data for a popup that offers the item types that can be added as children under a
 * parent item on a fast track board. It asks configuration for the parent's visible type, then
 * gets the allowed link list for that type. It keeps only the links whose new item would start in
 * a state that some board column shows. Each candidate check creates a fresh backlog item of the
 * linked type in the current project to read its starting type name and state.
 */
using System.Linq;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.FastTrack
{
    public class FastTrackChildItemsPopupPresenter : IFastTrackChildItemsPopupPresenter
    {
        private readonly IAllowedLinksFactory allowedLinksFactory;
        private readonly IApplicationContext applicationContext;
        private readonly IConfigurationEngine configurationEngine;

        public FastTrackChildItemsPopupPresenter(IAllowedLinksFactory allowedLinksFactory, IApplicationContext applicationContext, IConfigurationEngine configurationEngine)
        {
            this.allowedLinksFactory = allowedLinksFactory;
            this.applicationContext = applicationContext;
            this.configurationEngine = configurationEngine;
        }
        public ChildItemsPopupViewModel GetChildItemPopupModel(IBacklogItem parentItem, FastTrackBoard fastTrackBoard)
        {
            var visibleWorkItemType = configurationEngine.GetVisibleWorkItemType(parentItem.BacklogItemType);
            var allowedLinks = allowedLinksFactory.CreateAllowedLinkList(visibleWorkItemType);

            //Only show link types if they have an initial state map to a column
            var mappedLinks = allowedLinks.Where(al => IsInitialStateMappedToColumn(al.WorkItemType, fastTrackBoard));

            return new ChildItemsPopupViewModel
            {
                ParentItem = parentItem,
                AllowedLinks = mappedLinks
            };
        }

        private bool IsInitialStateMappedToColumn(string workItemType, FastTrackBoard fastTrackBoard)
        {
            // A new item is built only so its type name and starting state can be read.
            var item = applicationContext.Project.CurrentProject.CreateBacklogItem(workItemType);
            // A column state entry matches only when both its work item type and its selected
            // state equal the new item's. For example, if the new item starts in "New" but no
            // column lists "New" for that type, the link is dropped from the popup.
            return fastTrackBoard.Columns.Any(ftc => ftc.States.Any(s => s.WorkItemType == item.BacklogItemType.Name && s.SelectedState == item.State));
        }
    }
}
