/*
 * Chooses which survey dialog, if any, a team page shows, and records the user's choice to defer
 * or dismiss it. Index checks the injected TrialSurvey first and NpsSurvey second, and the other
 * actions send the current time, or nothing, to the same two objects.
 */
using Pelvorix.AldaVio.Core.Survey;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using System;
using System.Web.Mvc;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers
{
    [RequireTeam]
    [SupportedRouteArea(
        NavigationContextLevels.Project |
        NavigationContextLevels.Team)]
    [OutputCache(CacheProfile = "NoCache")]
    public class SurveyController : AldaVioAgileController
    {
        private readonly TrialSurvey trialSurvey;
        private readonly NpsSurvey npsSurvey;

        public SurveyController(IApplicationContextInitializer applicationContextInitializer,
            TrialSurvey trialSurvey, NpsSurvey npsSurvey)
            : base(applicationContextInitializer)
        {
            this.trialSurvey = trialSurvey;
            this.npsSurvey = npsSurvey;
        }

        /// <summary>
        /// Overrides the base controller's board type so that this controller reports the Survey
        /// board.
        /// </summary>
        protected override BoardType BoardType
        {
            get { return BoardType.Survey; }
        }

        public ActionResult Index()
        {
            var utcNow = DateTime.Now;
            // The trial survey takes precedence: when it is due, its dialog is returned and the
            // NPS survey is never checked on that request.
            if (trialSurvey.Access(utcNow).ShowSurvey )
            {
                return View("TrialSurveyDialog");
            }

            var response = npsSurvey.Access(utcNow);
            if( response.ShowSurvey )
            {
                // The NPS dialog receives the Access response as its model; when neither survey is
                // due, the response body is empty.
                return View("NpsSurveyDialog", response);
            }

            return new EmptyResult();
        }

        public ActionResult DeferTrialSurvey()
        {
            // The deferral is measured from the time of this request.
            trialSurvey.Defer(DateTime.Now);
            return new EmptyResult();
        }

        public ActionResult DismissTrialSurvey()
        {
            trialSurvey.DismissSurvey();
            return new EmptyResult();
        }

        public ActionResult DismissNpsSurvey()
        {
            npsSurvey.Dismiss(DateTime.Now);
            return new EmptyResult();
        }
    }
}
