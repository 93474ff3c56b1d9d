/*
 * Product backlog variant of InPlaceEditorController: it declares no actions of its own, only
 * returning ProductBacklog as its board type and passing the context initializer, backlog item
 * repository and presenter to the base constructor, so every request it serves is handled by the
 * base class's actions.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers
{
    using Microsoft.TeamFoundation.Server.WebAccess;
    using Microsoft.TeamFoundation.Server.WebAccess.Routing;
    using Pelvorix.AldaVio.Domain.Models.Context;
    using Pelvorix.AldaVio.Domain.Repositories;
    using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
    using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.ProductBacklog;
    using System.Web.Mvc;

    [RequireTeam]
    [OutputCache(CacheProfile = "NoCache")]
    [SupportedRouteArea(NavigationContextLevels.Project | NavigationContextLevels.Team)]
    public class ProductBacklogInPlaceEditorController : InPlaceEditorController
    {
        /// <summary>
        /// This is the same board type that ProductBacklogController returns.
        /// </summary>
        protected override BoardType BoardType => BoardType.ProductBacklog;

        public ProductBacklogInPlaceEditorController(
            IApplicationContextInitializer applicationContextInitializer,
            IBacklogItemRepository backlogItemRepository,
            IBacklogItemPresenter backlogItemPresenter)
            : base(applicationContextInitializer, backlogItemRepository, backlogItemPresenter)
        {
        }
    }
}
