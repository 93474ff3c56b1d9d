/*
 * Renders the standup board. Index carries a ValidateLicense filter for the Standup feature,
 * builds a view model from the current project through DailyFacade and passes it to the default
 * view.
 */
using System.Collections.Generic;
using System.Web.Mvc;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.Daily;
using Pelvorix.AldaVio.Core.Daily.Configuration;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Filters;
using Pelvorix.AldaVio.Domain.Services.Licensing;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers
{
    [RequireTeam]
    [SupportedRouteArea(NavigationContextLevels.Project)]
    [OutputCache(CacheProfile = "NoCache")]
    public class StandupController : AldaVioAgileController
    {
        /// <summary>
        /// The facade is injected as a concrete type rather than through an interface, and it
        /// supplies the work item colors and the daily configuration.
        /// </summary>
        private readonly DailyFacade _dailyFacade;

        public StandupController(IApplicationContextInitializer applicationContextInitializer, DailyFacade dailyFacade)
            : base(applicationContextInitializer)
        {
            _dailyFacade = dailyFacade;
        }

        protected override BoardType BoardType
        {
            get { return BoardType.Standup; }
        }

        [ValidateLicense(FeatureConstants.Standup)]
        public ActionResult Index()
        {
            var viewModel = BuildViewModel();
            return View(viewModel);
        }

        private ViewModel BuildViewModel()
        {
            // The API base is the Standup Index URL passed through TrimController, and the public
            // URL resolves the area's Public folder against the application root.
            var baseApiUrl = Url.Action("Index", "Standup").TrimController();
            var publicUrl = Url.Content("~/Areas/AldaVio/Public/");
            var project = ApplicationContext.Project.CurrentProject;
            // Colors are looked up by the project Guid, but the configuration is looked up by the
            // project name.
            var colors = _dailyFacade.GetWorkItemColors(project.Guid);
            var configuration = _dailyFacade.GetConfiguration(project.Name);
            // UserSettings is a new empty object and Warnings is an empty list, so neither reaches
            // the view as null.
            return new ViewModel
            {
                Urls = new AldaVioURL()
                {
                    BaseApiUrl = baseApiUrl,
                    PublicUrl = publicUrl
                },
                Colors = colors,
                Configuration = configuration,
                UserSettings = new object(),
                Warnings = new List<string>()
            };
        }

        /// <summary>
        /// Nested model type handed to the view; AldaVioURL groups the two URLs it needs.
        /// </summary>
        public class ViewModel
        {
            public AldaVioURL Urls { get; set; }
            public IEnumerable<WorkItemDisplayConfiguration> Colors { get; set; }
            public DailyConfiguration Configuration { get; set; }
            public object UserSettings { get; set; }
            public List<string> Warnings { get; set; }
        }

        public class AldaVioURL
        {
            public string BaseApiUrl { get; set; }
            public string PublicUrl { get; set; }
        }
   }
}
