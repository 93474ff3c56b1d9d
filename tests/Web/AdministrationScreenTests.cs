using System;
using System.Linq;
using System.Web.Mvc;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Services.Licensing;
using Pelvorix.AldaVio.Tests.Support;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Admin;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Admin.FeatureBoard;
using Pelvorix.Licensing.AldaVio4;
using TfsStandIn;
using Xunit;
using FeatureConstants = Pelvorix.AldaVio.Domain.Services.Licensing.FeatureConstants;

namespace Pelvorix.AldaVio.Tests.Web
{
    /// <summary>
    /// The server and project administration pages.
    /// </summary>
    public class AdministrationScreenTests
    {
        /// <summary>
        /// Project and team are null because these are server-level pages.
        /// </summary>
        private static ActionResult Admin(DomainContainer program, string action, object values = null, string method = "GET") =>
            program.Request("AdminAldaVio", action, values, method, project: null, team: null);

        /// <summary>
        /// Builds the posted JSON from project GUIDs. For example, Activation("Phoenix") gives
        /// {"EnableProjectActivation":true,"ActivatedProjects":["&lt;Phoenix guid&gt;"]}.
        /// </summary>
        private static string Activation(params string[] projects) =>
            "{\"EnableProjectActivation\":true,\"ActivatedProjects\":[" + string.Join(",", projects.Select(p => "\"" + TfsServer.Instance.FindProject(p).Guid + "\"")) + "]}";

        [Fact]
        public void TheServerAdministrationListsTheProjectsAndKeepsWhichAreActivated()
        {
            using (var program = new DomainContainer())
            {
                var list = Assert.IsType<ProjectListViewModel>(Assert.IsType<ViewResult>(Admin(program, "Index")).Model);
                Assert.True(list.HasPermission);
                // The seed projects in the order they are listed.
                Assert.Equal(new[] { "Phoenix", "Atlas" }, list.Projects["DefaultCollection"].Select(p => p.Name));

                Assert.IsType<EmptyResult>(Admin(program, "SaveActivatedProjects", new { jsonData = Activation("Phoenix") }, "POST"));

                var saved = Assert.IsType<ProjectActivation>(Assert.IsType<JsonResult>(Admin(program, "GetActivatedProjects")).Data);
                Assert.True(saved.EnableProjectActivation);
                Assert.Equal(new[] { TfsServer.Instance.FindProject("Phoenix").Guid }, saved.ActivatedProjects);
            }
        }

        /// <summary>
        /// Activation is checked once the licence is valid.
        /// </summary>
        [Fact]
        public void ALicensedScreenOfAProjectLeftOutOfTheActivationShowsTheNotActivatedPage()
        {
            using (var program = new DomainContainer())
            {
                // A valid trial gets past the licence check, so the activation check is what
                // decides the page.
                program.Resolve<ILicenseRegistry>().WriteFeatureLicense(new FeatureLicense
                {
                    Id = FeatureConstants.ProductBacklog, LicenseType = LicenseType.Trial, CreationDate = DateTime.Today, ExpiryDate = DateTime.Now.AddDays(20)
                });
                // Only Atlas is activated, leaving out Phoenix, the project the container opened.
                Admin(program, "SaveActivatedProjects", new { jsonData = Activation("Atlas") }, "POST");

                var redirect = Assert.IsType<RedirectToRouteResult>(program.Request("ProductBacklog", "Index"));
                Assert.Equal("ProjectNotActivated", redirect.RouteValues["controller"]);
                // The action names the page that was asked for, for the not-activated page to
                // show.
                Assert.Equal("ProductBacklog", redirect.RouteValues["action"]);
            }
        }

        [Fact]
        public void TheLabProjectsOpenOnlyWithTheKeyAndAreKeptApart()
        {
            using (var program = new DomainContainer())
            {
                // A wrong key throws rather than returning an error view.
                Assert.Throws<ApplicationException>(() => Admin(program, "ValidateLabAccess", new { key = "guess" }, "POST"));
                var lab = Assert.IsType<ViewResult>(Admin(program, "ValidateLabAccess", new { key = "LAB_ACCESS_KEY_PLACEHOLDER" }, "POST"));
                Assert.Equal("LabProjectList", lab.ViewName);
                // The lab list shows both seed projects.
                Assert.Equal(2, Assert.IsType<ProjectListViewModel>(lab.Model).Projects["DefaultCollection"].Count);

                Assert.IsType<EmptyResult>(Admin(program, "SaveActivatedLabProjects", new { jsonData = Activation("Atlas") }, "POST"));

                var saved = Assert.IsType<ProjectActivation>(Assert.IsType<JsonResult>(Admin(program, "GetActivatedLabProjects")).Data);
                Assert.Equal(new[] { TfsServer.Instance.FindProject("Atlas").Guid }, saved.ActivatedProjects);
                // Lab activation is stored apart: the regular list is still empty.
                Assert.Empty(Assert.IsType<ProjectActivation>(Assert.IsType<JsonResult>(Admin(program, "GetActivatedProjects")).Data).ActivatedProjects);
            }
        }

        [Fact]
        public void TheLicenceUtilitiesClearTheStoredLicence()
        {
            using (var program = new DomainContainer())
            {
                var registry = program.Resolve<ILicenseRegistry>();
                registry.WriteHolderName("Old holder");
                // Records a user on the Dashboard licence so there is something for the clear to
                // remove.
                program.Resolve<ILicensingService>().TakeOverLicense(FeatureConstants.Dashboard, "bob", "alice");
                Assert.IsType<ViewResult>(Admin(program, "LicenseUtils"));
                // Opening the utilities page changes nothing stored.
                Assert.Equal("Old holder", registry.ReadHolderName());

                // The clear empties both the holder name and the Dashboard users.
                Assert.IsType<EmptyResult>(Admin(program, "Clear2012License", method: "POST"));

                Assert.True(string.IsNullOrEmpty(registry.ReadHolderName()));
                Assert.Empty(registry.ReadUsers(FeatureConstants.Dashboard).Users);
            }
        }

        [Fact]
        public void TheProjectAdministrationShowsTheVisibleTypesAndItsEditorTemplates()
        {
            using (var program = new DomainContainer())
            {
                // Project pages take the project as a route value and no team.
                ActionResult Project(string action) => program.Request("AdminAldaVioProject", action, new { project = "Phoenix" }, team: null);

                var model = Assert.IsType<ProjectAdminViewModel>(Assert.IsType<ViewResult>(Project("Index")).Model);
                // The visible types, in the order the template lists them.
                Assert.Equal(new[] { "Product Backlog Item", "Bug", "Task" }, model.ProductBacklogTemplateConfiguration.VisibleWorkItemTypes);
                Assert.EndsWith("/AdminAldaVioProject", model.BaseViewUrl);

                foreach (var template in new[] { "ProductBacklogTemplateEditor", "FeatureBoardConfigurationEditor", "CardOptionalFieldsTemplate", "FeatureBoardMissingConfiguration", "ProductManagementConfigurationEditor", "ProductManagementGeneralEditor" })
                    Assert.Contains(Assert.IsType<ViewResult>(Project(template)).ViewName, new[] { "", template });

                var missing = Assert.IsType<ViewResult>(Project("FeatureBoardMissingBoardColumnMappingField"));
                // The reference name of the field the board columns are mapped to.
                Assert.Equal("AldaVio.BoardColumn", Assert.IsType<MissingBoardColumnMappingFieldViewModel>(missing.Model).BoardColumnMappingField);
            }
        }
    }
}
