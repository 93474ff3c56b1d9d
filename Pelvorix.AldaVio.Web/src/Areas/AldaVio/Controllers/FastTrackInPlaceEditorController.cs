/*
 * Reuses InPlaceEditorController's editing actions on the FastTrack board. The constructor passes
 * the context initializer, backlog item repository and presenter on to the base class, and the
 * only member it adds is the FastTrack board type.
 */
using System.Web.Mvc;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.ProductBacklog;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers
{
    [RequireTeam]
    [SupportedRouteArea(NavigationContextLevels.Project | NavigationContextLevels.Team)]
    [OutputCache(CacheProfile = "NoCache")]
    public class FastTrackInPlaceEditorController : InPlaceEditorController
    {
        /// <summary>
        /// This override is the only thing that sets this editor apart from other in-place editors.
        /// </summary>
        protected override BoardType BoardType => BoardType.FastTrack;

        public FastTrackInPlaceEditorController(
            IApplicationContextInitializer applicationContextInitializer,
            IBacklogItemRepository backlogItemRepository, 
            IBacklogItemPresenter backlogItemPresenter)
            : base(applicationContextInitializer, backlogItemRepository, backlogItemPresenter)
        {
        }

    }
}
