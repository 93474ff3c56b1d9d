using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Mvc;
using Pelvorix.AldaVio.Core.ProductManagement.Configuration;
using Pelvorix.AldaVio.Tests.Support;
using Pelvorix.AldaVio.Web.Areas.AldaVio;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers.api;
using Xunit;

namespace Pelvorix.AldaVio.Tests.Web
{
    /// <summary>
    /// The diagnostics page and its API, and the script of localised strings.
    /// </summary>
    public class DiagnosticsScreenTests
    {
        /// <summary>
        /// Reads a named property of the anonymous object in the JsonResult's Data by reflection,
        /// "data" by default. A missing property makes GetProperty return null, so the test fails
        /// with a NullReferenceException rather than an assertion.
        /// </summary>
        private static object Data(ActionResult result, string name = "data")
        {
            var data = Assert.IsType<JsonResult>(result).Data;
            return data.GetType().GetProperty(name).GetValue(data);
        }

        private static object Value(object item, string name) => item.GetType().GetProperty(name).GetValue(item);

        [Fact]
        public void TheScriptOfLocalisedStringsIsAViewTheAreasEngineFinds()
        {
            using (var program = new DomainContainer())
            {
                var view = Assert.IsAssignableFrom<ViewResult>(program.Request("Scripts", "localization.js")).ViewName;

                // Path.GetExtension keeps the leading dot, so a view ending in ".x" is checked as
                // "x" against the engine's extensions.
                Assert.Contains(Path.GetExtension(view).TrimStart('.'), new MyRazorViewEngine().FileExtensions);
                var root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!Directory.Exists(Path.Combine(root.FullName, "Pelvorix.AldaVio.Web"))) root = root.Parent;
                // The view name is app-relative ("~/..."), so the "~" and "/" are trimmed before
                // joining it under src. The view name is the failure message, so a miss shows the
                // path.
                Assert.True(File.Exists(Path.Combine(root.FullName, "Pelvorix.AldaVio.Web", "src", view.TrimStart('~', '/'))), view);
            }
        }

        [Fact]
        public void TheDiagnosticsPageIsGatedAndAlsoServedWithoutTheGate()
        {
            using (var program = new DomainContainer())
            {
                // The gated action only redirects, to the InvalidLicense controller. The ungated
                // one renders the same Index view.
                Assert.Equal("InvalidLicense", Assert.IsType<RedirectToRouteResult>(program.Request("UTDiagnostics", "Index")).RouteValues["controller"]);

                var page = Assert.IsType<ViewResult>(program.Request("UTDiagnostics", "IndexWithoutValidation"));
                Assert.Equal("Index", page.ViewName);
                // The team name is URL-escaped in the base API address, so its space appears as
                // %20.
                Assert.EndsWith("/Phoenix%20Team/_aldavio", Assert.IsType<UTDiagnosticsController.ViewModel>(page.Model).BaseApiUrl);
            }
        }

        [Fact]
        public void TheDumpsListTheItemsIterationsAreasTeamSettingsAndOpenFeatures()
        {
            using (var program = new DomainContainer())
            {
                ActionResult Get(string action) => program.Request("UTDiagnosticsApi", action, new { project = "Phoenix" });
                // The Phoenix configuration is saved before any dump is requested, so the feature
                // dump runs against these work item type levels.
                program.Resolve<IProductManagementAdminService>().SaveProjectConfiguration("Phoenix", new ProductManagementConfiguration
                {
                    TopLevelWorkItemType = "Epic", SecondLevelWorkItemType = "Feature", ChildWorkItemTypes = new[] { "Product Backlog Item" }
                });

                var items = ((IEnumerable)Data(Get("GetWorkItems"))).Cast<object>().Select(i => (int)Value(i, "Id")).ToList();
                Assert.Contains(24, items);
                Assert.DoesNotContain(25, items);
                Assert.Equal(new[] { "Sprint 1", "Sprint 2", "Sprint 3", "Sprint 4" }, ((IEnumerable)Data(Get("GetIterations"))).Cast<object>().Select(i => Value(i, "Name")));
                Assert.Equal(new[] { "Phoenix", "Web", "Mobile" }, ((IEnumerable)Data(Get("GetAreas"))).Cast<object>().Select(a => Value(a, "Name")));
                Assert.Equal(5, ((IEnumerable)Value(Data(Get("GetTeamSettings")), "WorkingDays")).Cast<object>().Count());
                var features = Get("GetFeatures");
                Assert.Equal(new[] { 3, 4, 5 }, ((IEnumerable)Data(features)).Cast<object>().Select(f => (int)Value(f, "Id")));
                Assert.Equal(Seed.Iteration("Release 1"), Data(features, "rootBacklogId"));
            }
        }

        [Fact]
        public void AWiqlQueryGivesTheSelectedFieldsOfTheItemsFound()
        {
            using (var program = new DomainContainer())
            {
                var wiql = "Select [System.Title], [System.State] From WorkItems Where [System.TeamProject] = 'Phoenix' And [System.WorkItemType] = 'Feature' Order By [System.Id]";

                // The cast needs the workItems property to be exactly a List<WiqlWorkItem>.
                var items = (List<WiqlWorkItem>)Data(program.Request("UTDiagnosticsApi", "ExecuteWIQL", new { wiql }), "workItems");

                Assert.Equal(new[] { 3, 4, 5 }, items.Select(i => i.Id));
                // Fields come back in the order of the Select clause, named without their
                // "System." prefix.
                Assert.Equal(new[] { "Title", "State" }, items[0].Fields.Select(f => f.Name));
                Assert.Equal(new[] { "Product catalogue", "In Progress" }, items[0].Fields.Select(f => f.Value));
            }
        }

        [Fact]
        public void TheSmokeEndpointsAnswerThroughEveryKindOfController()
        {
            using (var program = new DomainContainer())
            {
                // The same smoke action must answer through each of the four API controllers.
                foreach (var controller in new[] { "UTDiagnosticsApi", "UTDiagnostics2Api", "UTDiagnostics3Api", "UTDiagnostics4Api" })
                    Assert.Equal("allo", Data(program.Request(controller, "GetNothing")));
            }
        }
    }
}
