using System;
using System.Linq;
using System.Web.Mvc;
using Microsoft.TeamFoundation.Server.WebAccess;
using Pelvorix.AldaVio.Domain.Services.Licensing;
using Pelvorix.AldaVio.Domain.Tfs;
using Pelvorix.AldaVio.Tests.Support;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.NavigationHubFactories;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Filters;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.About;
using Pelvorix.Licensing.AldaVio4;
using TfsStandIn;
using Xunit;
using FeatureConstants = Pelvorix.AldaVio.Domain.Services.Licensing.FeatureConstants;

namespace Pelvorix.AldaVio.Tests.Web
{
    /// <summary>
    /// The first screens and the licence gate, through the area's controllers and filters.
    /// </summary>
    public class StartTests
    {
        /// <summary>
        /// Writes a commercial licence for the feature, valid from today for 200 days; users
        /// defaults to 0.
        /// </summary>
        private static void License(DomainContainer program, string feature, int users = 0)
        {
            program.Resolve<ILicenseRegistry>().WriteFeatureLicense(new FeatureLicense
            {
                Id = feature, LicenseType = LicenseType.Commercial, CreationDate = DateTime.Today, ExpiryDate = DateTime.Now.AddDays(200), Users = users
            });
        }

        private static void AssertRedirect(ActionResult result, string controller, string action)
        {
            var redirect = Assert.IsType<RedirectToRouteResult>(result);
            Assert.Equal(controller, redirect.RouteValues["controller"]);
            Assert.Equal(action, redirect.RouteValues["action"]);
        }

        [Fact]
        public void TheAboutPageReportsEveryFeatureUnlicensedOnTheSeed()
        {
            using (var program = new DomainContainer())
            {
                var model = Assert.IsType<AboutViewModel>(Assert.IsType<ViewResult>(program.Request("About", "Index")).Model);

                Assert.Equal(FeatureConstants.Features.Count(), model.FeatureLicenses.Count);
                Assert.All(model.FeatureLicenses, feature => Assert.False(feature.HasLicense));
            }
        }

        [Fact]
        public void AGatedScreenWithoutALicenceShowsTheInvalidLicencePage()
        {
            using (var program = new DomainContainer())
            {
                // The gate redirects to an action named for the feature rather than the
                // controller, so Standup lands on Daily.
                AssertRedirect(program.Request("ProductBacklog", "Index"), "InvalidLicense", "ProductBacklog");
                AssertRedirect(program.Request("Standup", "Index"), "InvalidLicense", "Daily");

                // Every feature's invalid-licence action renders the one shared Index view.
                var page = Assert.IsType<ViewResult>(program.Request("InvalidLicense", "Dashboard"));
                Assert.Equal("Index", page.ViewName);
            }
        }

        [Fact]
        public void ACommercialLicenceWithNoSeatLeftShowsTheTooManyUsersPage()
        {
            using (var program = new DomainContainer())
            {
                License(program, FeatureConstants.ProductBacklog, users: 1);
                // Validating bob first takes the only seat, so the request that follows finds none
                // left.
                Assert.True(program.Resolve<ILicensingService>().Validate(FeatureConstants.ProductBacklog,
                    new TfsSessionContext { Project = "Phoenix", Team = "Phoenix Team", User = "bob" }));

                var redirect = Assert.IsType<RedirectToRouteResult>(program.Request("ProductBacklog", "Index"));
                Assert.Equal("NumberOfUsersExceeded", redirect.RouteValues["action"]);
                // The feature route value tells the page which licence ran out of seats.
                Assert.Equal("ProductBacklog", redirect.RouteValues["feature"]);
            }
        }

        [Fact]
        public void AnInvalidConfigurationSendsTheScreenToTheConfigurationPage()
        {
            using (var program = new DomainContainer())
            {
                // The rename happens before Open, so the opened context sees no "Product Backlog
                // Item" type and the configuration check fails.
                TfsServer.Instance.Projects.First(p => p.Name == "Phoenix").FindType("Product Backlog Item").Name = "User Story";
                program.Open("Phoenix", "Phoenix Team");
                var controller = program.Resolve<EstimationBoardController>();
                // The filter is handed only the controller, so the opened context has to go onto
                // it before the call.
                controller.ApplicationContext = program.Context;
                var context = new ActionExecutingContext { Controller = controller };

                // The attribute runs directly instead of through a request, so its redirect is
                // read from context.Result.
                new ValidateConfigurationAttribute().OnActionExecuting(context);

                var redirect = Assert.IsType<RedirectToRouteResult>(context.Result);
                Assert.Equal("Configuration", redirect.RouteValues["controller"]);
            }
        }

        [Fact]
        public void LicensedTabsComeBeforeUnlicensedOnes()
        {
            using (var program = new DomainContainer())
            {
                // Only the dashboard gets a licence, so it must sort ahead of the unlicensed
                // backlog, and the backlog ahead of About.
                License(program, FeatureConstants.Dashboard);
                var webContext = program.Context.TfsWebContext;
                int Order(NavigationHub hub) => hub.QueryStatusCallback(hub, webContext, new EmptyController()).Order;

                int dashboard = Order(DashboardNavigationHubFactory.Create());
                int backlog = Order(ProductBacklogNavigationHubFactory.Create());
                int about = Order(AboutNavigationHubFactory.Create());

                // The messages show both orders when the comparison fails.
                Assert.True(dashboard < backlog, $"{dashboard} < {backlog}");
                Assert.True(backlog < about, $"{backlog} < {about}");
            }
        }

        /// <summary>
        /// A bare controller for the status callback, which asks for one but needs nothing from it
        /// here.
        /// </summary>
        private sealed class EmptyController : Controller
        {
        }
    }
}
