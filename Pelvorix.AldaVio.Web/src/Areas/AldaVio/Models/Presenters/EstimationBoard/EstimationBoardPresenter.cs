/*
 * Builds the estimation board's view models: a paged list of items, cards grouped by effort, and
 * the iteration and area choices for the settings editor. The input dictionary maps an effort
 * value to backlog items. Items under key 0 are paged, and only positive keys become card groups.
 * Paging reads the current page number from the user settings and writes it back when the stored
 * page lies past the end. Card colours and descriptions come from the configuration engine.
 * Iteration and area names come from the repositories, looked up by ids held in the user settings.
 */
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.EstimationBoard;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Shared;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Helpers;
using System;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.EstimationBoard
{
    public class EstimationBoardPresenter : IEstimationBoardPresenter
    {
        /// <summary>
        /// Page n covers pool positions (n-1)*5 through n*5-1, counting from zero.
        /// </summary>
        private const int PageSize = 5;
        private readonly IApplicationContext applicationContext;
        private readonly IConfigurationEngine configurationEngine;
        private readonly ILicensingPresenter licensingPresenter;
        private readonly IBacklogRepository backlogRepository;
        private readonly IAreaRepository areaRepository;

        public EstimationBoardPresenter(
            IApplicationContext applicationContext,
            IConfigurationEngine configurationEngine,
            ILicensingPresenter licensingPresenter,
            IBacklogRepository backlogRepository,
            IAreaRepository areaRepository)
        {
            this.applicationContext = applicationContext;
            this.configurationEngine = configurationEngine;
            this.licensingPresenter = licensingPresenter;
            this.backlogRepository = backlogRepository;
            this.areaRepository = areaRepository;
        }

        public EstimationBoardViewModel GetEstimationBoardViewModel(Dictionary<double, BacklogItems> backlogItems)
        {
            // Indexing with 0 throws KeyNotFoundException when the dictionary has no zero key. The
            // licensing lookup always uses the same fixed feature id. EffortFieldConfigured is
            // true only when the configured effort field name is non-empty.
            return new EstimationBoardViewModel
            {
                BacklogItems = GetCurrentPageViewModel(backlogItems[0]),
                EstimationBoardItems = GetCardItemViewModels(backlogItems),
                LicensingViewModel = licensingPresenter.GetLicensingViewModel("{38A43B67-B475-4F6E-BAD7-361AC67104EB}"),
                IterationName = backlogRepository.GetBacklog(applicationContext.Project.CurrentProject, applicationContext.UserSettings.EstimationBoardIterationId).Name,
                AreaName = areaRepository.GetAreaName(applicationContext.Project.CurrentProject.Id, applicationContext.UserSettings.EstimationBoardAreaId),
                EffortFieldConfigured = !string.IsNullOrEmpty(configurationEngine.GetEffortField())
            };
        }

        public PageViewModel GetCurrentPageViewModel(BacklogItems backlogItems)
        {
            List<IBacklogItem> pageBacklogItems = GetCurrentPageItems(backlogItems).ToList();
            // Cards on the page get effort 0 because they come from the pool under key 0.
            PageViewModel model = new PageViewModel
            {
                Items = pageBacklogItems.Select(i => GetCardItemViewModel(i, 0)).ToList(),
                IsFirstPage = IsFirstPage(backlogItems, pageBacklogItems),
                IsLastPage = IsLastPage(backlogItems, pageBacklogItems),
            };
            // The attribute strings are inserted into the previous and next buttons as they stand;
            // an empty string leaves a button enabled.
            model.PreviousButtonDisabledAttribute = model.IsFirstPage ? "disabled=\"disabled\"" : string.Empty;
            model.NextButtonDisabledAttribute = model.IsLastPage ? "disabled=\"disabled\"" : string.Empty;
            return model;
        }

        public SettingsEditorViewModel GetSettingsEditorViewModel(int selectedIterationId, int selectedAreaId)
        {
            IProjectContext project = applicationContext.Project;
            return new SettingsEditorViewModel
            {
                Iterations = IterationsHelper.ConvertBacklogsToSelectListItems(project, backlogRepository, selectedIterationId),
                Areas = AreasHelper.ConvertAreasToSelectListItems(project, areaRepository, selectedAreaId),
                SelectedIteration = selectedIterationId,
                SelectedArea = selectedAreaId
            };
        }

        private Dictionary<double, IEnumerable<CardViewModel>> GetCardItemViewModels(Dictionary<double, BacklogItems> backlogItems)
        {
            Dictionary<double, IEnumerable<CardViewModel>> dictionary = new Dictionary<double, IEnumerable<CardViewModel>>();

            foreach (KeyValuePair<double, BacklogItems> item in backlogItems)
            {
                double effort = item.Key;
                // Keys of zero or below are skipped, so the paged pool does not also appear among
                // the cards. The Select is lazy, so colours and descriptions are looked up when
                // the view enumerates each group.
                if (effort > 0)
                    dictionary[effort] = item.Value.Select(i => GetCardItemViewModel(i, effort));
            }

            return dictionary;
        }

        private CardViewModel GetCardItemViewModel(IBacklogItem backlogItem, double effort)
        {
            return new CardViewModel
            {
                Id = backlogItem.Id,
                Title = backlogItem.Title,
                Color = configurationEngine.GetColorFor(backlogItem.BacklogItemType.Name),
                Effort = effort,
                Description = configurationEngine.GetDescription(backlogItem)
            };
        }

        private IEnumerable<IBacklogItem> GetCurrentPageItems(BacklogItems backlogItems)
        {
            int currentPage = applicationContext.UserSettings.EstimationBoardCurrentPage;
            // For example, page 3 skips 10 items and takes up to 5; with only 7 items that page
            // comes back empty.
            int skipNumberOfItemsCount = (currentPage - 1)*PageSize;
            List<IBacklogItem> pageItems = backlogItems.Skip(skipNumberOfItemsCount).Take(PageSize).ToList();
            // An empty page over a non-empty pool means the stored page is past the end. The page
            // number is decremented and saved, and the method tries again, so in the example it
            // settles on page 2 with items 6 and 7. The recursion stops once a page has items or
            // the pool is empty.
            if (ShouldReturnPreviousPage(pageItems, backlogItems))
            {
                currentPage--;
                applicationContext.UserSettings.EstimationBoardCurrentPage = currentPage;
                return GetCurrentPageItems(backlogItems);
            }
            return pageItems;
        }

        private static bool ShouldReturnPreviousPage(List<IBacklogItem> pageItems, BacklogItems allBacklogItems)
        {
            // Both conditions are needed. An empty pool yields an empty page on every page number,
            // so without the second check the recursion would never stop.
            return !pageItems.Any() && allBacklogItems.Any();
        }

        /// <summary>
        /// An empty pool counts as the first page. Otherwise the page is first when its first item
        /// equals the pool's first item under the item type's Equals.
        /// </summary>
        private static bool IsFirstPage(IEnumerable<IBacklogItem> allBacklogItems, IEnumerable<IBacklogItem> pageWorkItems)
        {
            return allBacklogItems.Any()
                ? allBacklogItems.First().Equals(pageWorkItems.FirstOrDefault())
                : true;
        }

        private static bool IsLastPage(IEnumerable<IBacklogItem> allBacklogItems, IEnumerable<IBacklogItem> pageWorkItems)
        {
            // An empty page or an empty pool counts as the last page. Otherwise the page is last
            // when its final item equals the pool's final item.
            return pageWorkItems.LastOrDefault() == null
                ? true
                : allBacklogItems.Any()
                    ? allBacklogItems.Last().Equals(pageWorkItems.LastOrDefault())
                    : true;
        }
    }
}
