using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services;

namespace Pelvorix.AldaVio.Core.ProductBacklog
{
    /// <summary>
    /// Puts a product backlog item under a new parent through the domain link service; a parent
    /// id of 0 makes it a top-level item.
    /// </summary>
    public class ProductBacklogLinkingService
    {
        private readonly ILinkService _linkService;
        private readonly IBacklogItemRepository _backlogItemRepository;

        public ProductBacklogLinkingService(ILinkService linkService, IBacklogItemRepository backlogItemRepository)
        {
            _linkService = linkService;
            _backlogItemRepository = backlogItemRepository;
        }

        /// <summary>
        /// An item that already has this parent is left as it is, so no needless save is made.
        /// </summary>
        public void Link(int parentId, int childId)
        {
            if (_backlogItemRepository.GetParentId(childId) == parentId) return;

            _linkService.RelinkItem(childId, parentId);
        }
    }
}
