/*
 * Specializes the shared in-place editor controller for the product board, adding only a fixed
 * board type and a constructor that hands its injected services to the base class.
 */
using System.Web.Mvc;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.ProductBacklog;
using Pelvorix.AldaVio.Domain.Models.Context;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers
{
    /// <summary>
    /// Requests need a team context, and routes are accepted at project or team level; responses
    /// use the NoCache output profile.
    /// </summary>
    [RequireTeam]
    [SupportedRouteArea(NavigationContextLevels.Project | NavigationContextLevels.Team)]
    [OutputCache(CacheProfile = "NoCache")]
    public class ProductManagementInPlaceEditorController : InPlaceEditorController
    {
        protected override BoardType BoardType
        {
            get { return BoardType.Product; }
        }

        public ProductManagementInPlaceEditorController(IApplicationContextInitializer applicationContextInitializer, IBacklogItemRepository backlogItemRepository, IBacklogItemPresenter backlogItemPresenter)
            : base(applicationContextInitializer, backlogItemRepository, backlogItemPresenter)
        {
        }
    }
}
