using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog
{
    /// <summary>
    /// The loaded backlog items, top level first with their children nested, and how many pages
    /// are loaded.
    /// </summary>
    public class BacklogContentViewModel
    {
        public bool IsFeatureConfigured { get; set; }
        public bool SplitterState { get; set; }
        public int SplitterSize { get; set; }
        public List<VisibleWorkItemTypeViewModel> VisibleWorkItemTypes { get; set; }
        public string SelectedChildWorkItemType { get; set; }
        public List<BacklogItemViewModel> BacklogItemViewModels { get; set; }
        public PageCountSummary PageCount { get; set; }
        public List<string> ChildItemTemplates { get; set; }

        /// <summary>
        /// Top-level items with rank 0 are unprioritized and listed apart; the others, ranked or
        /// not rankable, keep their backlog order.
        /// </summary>
        public List<BacklogItemViewModel> PrioritizedItems
        {
            get { return BacklogItemViewModels.Where(item => item.Rank != 0).ToList(); }
        }

        public List<BacklogItemViewModel> UnprioritizedItems
        {
            get { return BacklogItemViewModels.Where(item => item.Rank == 0).ToList(); }
        }

        public class PageCountSummary
        {
            public int PageNumber { get; set; }
            public int TotalPageCount { get; set; }
            public int TotalNumberOfWorkItems { get; set; }
            public int NumberOfWorkItems { get; set; }
            public bool DisableLoadMore { get; set; }
        }
    }
}
