/*
 * Builds the estimation zone view models from backlog items grouped by effort. The group under key
 * 0.0 becomes a paged list of five cards, and its page number is kept in the user settings. Every
 * group with a positive key becomes a card list tagged with that effort. Card colors and
 * descriptions come from the current project's configuration engine.
 */
using Pelvorix.AldaVio.Models;
using Pelvorix.AldaVio.Models.Context;
using Pelvorix.AldaVio.Models.Features.Approval;
using Pelvorix.AldaVio.Web.Classes.Models.ViewModels.EstimationZone;
using System.Collections.Generic;
using System.Linq;

namespace Pelvorix.AldaVio.Web.Classes.Models.Presenters.EstimationZone
{
    public class CardPresenter : ICardPresenter
    {
        /// <summary>
        /// Number of cards on one page of the 0.0 list.
        /// </summary>
        private const int PageSize = 5;

        private readonly IApplicationContext applicationContext;
        private readonly IUserContext userContext;

        public CardPresenter(IApplicationContext applicationContext, IUserContext userContext)
        {
            this.applicationContext = applicationContext;
            this.userContext = userContext;
        }

        /// <summary>
        /// The dictionary must contain the key 0.0, or the indexer throws a KeyNotFoundException.
        /// </summary>
        public EstimationZoneViewModel GetEstimationZoneViewModel(Dictionary<double, BacklogItems> backlogItems)
        {
            return new EstimationZoneViewModel
            {
                BacklogItems = GetCurrentPageViewModel(backlogItems[0.0]),
                EstimationZoneItems = GetCardItemViewModels(backlogItems)
            };
        }

        /// <summary>
        /// The first and last page flags compare the current page with the whole list, and each
        /// flag sets the matching button's disabled attribute.
        /// </summary>
        public PageViewModel GetCurrentPageViewModel(BacklogItems backlogItems)
        {
            var currentPageItems = GetCurrentPageItems(backlogItems).ToList();

            var currentPageViewModel = new PageViewModel
            {
                Items = currentPageItems.Select(i => GetCardItemViewModel(i, 0.0)).ToList(),
                IsFirstPage = IsFirstPage(backlogItems, currentPageItems),
                IsLastPage = IsLastPage(backlogItems, currentPageItems)
            };

            currentPageViewModel.PreviousButtonDisabledAttribute = currentPageViewModel.IsFirstPage ? "disabled=\"disabled\"" : string.Empty;
            currentPageViewModel.NextButtonDisabledAttribute = currentPageViewModel.IsLastPage ? "disabled=\"disabled\"" : string.Empty;

            return currentPageViewModel;
        }

        private Dictionary<double, IEnumerable<CardViewModel>> GetCardItemViewModels(Dictionary<double, BacklogItems> backlogItems)
        {
            var viewModels = new Dictionary<double, IEnumerable<CardViewModel>>();

            foreach (var pair in backlogItems)
            {
                var effort = pair.Key;

                // Groups with zero or negative keys are left out of the zone. The 0.0 group is
                // only shown through the paged list.
                if (effort > 0)
                {
                    // Select is deferred, so these cards are built each time the sequence is
                    // enumerated, using the configuration engine as it stands then.
                    viewModels[effort] = pair.Value.Select(i => GetCardItemViewModel(i, effort));
                }
            }

            return viewModels;
        }

        private CardViewModel GetCardItemViewModel(IBacklogItem backlogItem, double effort)
        {
            var configurationEngine = applicationContext.Project.CurrentProject.ConfigurationEngine;

            return new CardViewModel
            {
                Id = backlogItem.Id,
                Title = backlogItem.Title,
                Color = configurationEngine.GetColorFor(backlogItem.BacklogItemType),
                Effort = effort,
                Description = configurationEngine.GetEncodedDescription(backlogItem)
            };
        }

        private IEnumerable<IBacklogItem> GetCurrentPageItems(BacklogItems backlogItems)
        {
            var currentPage = userContext.UserSettings.EstimationZoneCurrentPage;

            // Pages are numbered from 1. For example, page 3 skips 10 items and takes the next 5.
            var skipItems = (currentPage - 1)*PageSize;
            var takeItems = PageSize;

            var pageItems = backlogItems
                .Skip(skipItems)
                .Take(takeItems)
                .ToList();

            // If the stored page is past the end, the page number is lowered, saved, and the
            // lookup tried again. For example, with 12 items, page 4 skips 15 and finds nothing,
            // so page 3 is tried and returns items 11 and 12.
            if (ShouldReturnPreviousPage(pageItems, backlogItems))
            {
                currentPage--;
                userContext.UserSettings.EstimationZoneCurrentPage = currentPage;
                return GetCurrentPageItems(backlogItems);
            }

            return pageItems;
        }

        private static bool ShouldReturnPreviousPage(List<IBacklogItem> pageItems, BacklogItems allBacklogItems)
        {
            // An empty list stops the retry at once, so an empty backlog gives an empty page
            // without looping.
            return pageItems.Count == 0 && allBacklogItems.Count > 0;
        }

        private static bool IsFirstPage(IList<IBacklogItem> allBacklogItems, IEnumerable<IBacklogItem> pageWorkItems)
        {
            // The page counts as first when the list is empty or when the page starts with the
            // list's first item.
            return !allBacklogItems.Any() || allBacklogItems.First().Equals(pageWorkItems.FirstOrDefault());
        }

        private static bool IsLastPage(IList<IBacklogItem> allBacklogItems, IList<IBacklogItem> pageWorkItems)
        {
            // An empty page counts as last, so the Next button is disabled.
            if (pageWorkItems.LastOrDefault() == null)
                return true;

            return !allBacklogItems.Any() || allBacklogItems.Last().Equals(pageWorkItems.LastOrDefault());
        }
    }
}
