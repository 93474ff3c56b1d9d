using System;
using System.Linq;
using System.Web.Mvc;
using Microsoft.TeamFoundation.Framework.Server;
using Pelvorix.AldaVio.Core.Survey;
using Pelvorix.AldaVio.Domain.Core.Configuration;
using Pelvorix.AldaVio.Domain.Exceptions;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Domain.Services.Licensing;
using Pelvorix.AldaVio.Domain.Tfs;
using Pelvorix.AldaVio.Tests.Support;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.About;
using Pelvorix.Licensing.AldaVio4;
using TfsStandIn;
using Xunit;
using FeatureConstants = Pelvorix.AldaVio.Domain.Services.Licensing.FeatureConstants;

namespace Pelvorix.AldaVio.Tests.Web
{
    /// <summary>
    /// Installing and sharing licences, the licence banner, resetting the settings and the surveys.
    /// Licences are written by these tests themselves: the seed holds none.
    /// </summary>
    public class LicenceAndSurveyScreenTests
    {
        /// <summary>
        /// Writes a feature licence straight into the registry, since the seed holds none. It is
        /// created today and expires the given number of days from now. The seat count stays zero
        /// unless a test sets a limit.
        /// </summary>
        private static void License(DomainContainer program, string feature, LicenseType type, int days, int users = 0)
        {
            program.Resolve<ILicenseRegistry>().WriteFeatureLicense(new FeatureLicense
            {
                Id = feature, LicenseType = type, CreationDate = DateTime.Today, ExpiryDate = DateTime.Now.AddDays(days), Users = users
            });
        }

        /// <summary>
        /// A session in the seeded project and team for one user, so that seats are counted per
        /// user name.
        /// </summary>
        private static TfsSessionContext Session(string user) => new TfsSessionContext { Project = "Phoenix", Team = "Phoenix Team", User = user };

        [Fact]
        public void AnUploadedKeyIsRefusedAsMalformedAndThePageSaysSoAsItDoesForNoFile()
        {
            using (var program = new DomainContainer())
            {
                // The uploaded content is not a valid key. The controller redirects back to Index
                // and passes the error through temp data rather than rendering it.
                var redirect = Assert.IsType<RedirectToRouteResult>(program.Upload("About", "UploadLicense", "data", "bm90IGEga2V5", out var tempData));

                Assert.Equal("Index", redirect.RouteValues["action"]);
                var message = Assert.Single(Assert.IsType<AboutViewModel>(tempData["aboutViewModel"]).Messages);
                Assert.Equal(Resources.MalFormedOrInvalidLicenseKey, message.Message);
                Assert.Equal("error", message.MessageType);
                // A refused key installs nothing, so the feature is still unlicensed.
                Assert.False(program.Resolve<ILicensingService>().Validate(FeatureConstants.ProductBacklog));

                // No file at all takes the same redirect and temp data path but gives its own
                // message.
                program.Upload("About", "UploadLicense", "data", null, out tempData);
                Assert.Equal(Resources.NoLicenseSubmitted, Assert.Single(Assert.IsType<AboutViewModel>(tempData["aboutViewModel"]).Messages).Message);
            }
        }

        [Fact]
        public void APastedKeyIsRefusedAndThePageGoesOnToTheFeature()
        {
            using (var program = new DomainContainer())
            {
                // Saving a pasted key answers with content holding the feature's address, not a
                // redirect. The page moves on to the feature even when the key is refused.
                var content = Assert.IsType<ContentResult>(program.Request("About", "SaveLicense", new { featureId = FeatureConstants.Dashboard, license = "bm90IGEga2V5" }, "POST"));

                Assert.EndsWith("/_aldavio/Dashboard", content.Content);
                // Nothing was written, so no holder name exists either.
                Assert.True(string.IsNullOrEmpty(program.Resolve<ILicenseRegistry>().ReadHolderName()));
                Assert.False(program.Resolve<ILicensingService>().Validate(FeatureConstants.Dashboard));
            }
        }

        [Fact]
        public void TheSignedInUserTakesOverTheSeatOfAnother()
        {
            using (var program = new DomainContainer())
            {
                // A single seat. Bob takes it first, so validating for the signed-in user must
                // then fail with NumberOfUsersExceededException.
                License(program, FeatureConstants.ProductBacklog, LicenseType.Commercial, 200, users: 1);
                var licensing = program.Resolve<ILicensingService>();
                var me = program.Context.TfsWebContext.CurrentUserIdentity.UniqueName;
                Assert.True(licensing.Validate(FeatureConstants.ProductBacklog, Session("bob")));
                Assert.Throws<NumberOfUsersExceededException>(() => licensing.Validate(FeatureConstants.ProductBacklog, Session(me)));

                // Taking over replaces bob with the signed-in user and sends the page back to the
                // feature.
                var content = Assert.IsType<ContentResult>(program.Request("About", "TakeOver", new { featureId = FeatureConstants.ProductBacklog, user = "bob" }, "POST"));

                Assert.EndsWith("/_aldavio/ProductBacklog", content.Content);
                // The seat list ends up holding only the signed-in user, and the name is stored in
                // lower case.
                Assert.Equal(new[] { me.ToLower() }, program.Resolve<ILicenseRegistry>().ReadUsers(FeatureConstants.ProductBacklog).Users);
                Assert.True(licensing.Validate(FeatureConstants.ProductBacklog, Session(me)));
            }
        }

        [Fact]
        public void TheBannerShowsTheWarningOfAFeatureAndNothingWithoutOne()
        {
            using (var program = new DomainContainer())
            {
                // Ten days to expiry, which is where the "expires in 10 days" text below comes
                // from.
                License(program, FeatureConstants.Dashboard, LicenseType.Commercial, 10);
                // The warning is asked for only after the feature has been validated once.
                program.Resolve<ILicensingService>().Validate(FeatureConstants.Dashboard);

                var banner = Assert.IsType<PartialViewResult>(program.Request("About", "GetMessage", new { featureId = FeatureConstants.Dashboard }));
                Assert.Equal("LicenseMessage", banner.ViewName);
                var message = Assert.IsType<LicenseMessageViewModel>(banner.Model);
                // StartsWith, because more text may follow the day count.
                Assert.StartsWith(FeatureConstants.GetFeatureName(FeatureConstants.Dashboard) + ": license expires in 10 days", message.Message);
                // Same, not Equal: both actions hand out one and the same message instance.
                Assert.Same(message.Message, Assert.IsType<LicenseMessageViewModel>(Assert.IsType<JsonResult>(program.Request("About", "GetMessageOnly", new { featureId = FeatureConstants.Dashboard })).Data).Message);

                // ProductBacklog has no licence here, so both actions answer with an empty result
                // instead of a banner.
                Assert.IsType<EmptyResult>(program.Request("About", "GetMessage", new { featureId = FeatureConstants.ProductBacklog }));
                Assert.IsType<EmptyResult>(program.Request("About", "GetMessageOnly", new { featureId = FeatureConstants.ProductBacklog }));
            }
        }

        [Fact]
        public void ResettingDeletesEveryCollectionSettingOfTheProductAndNoOtherForAnAdministratorOnly()
        {
            using (var program = new DomainContainer())
            {
                // Two product settings plus one key outside the product's path. The outside key
                // must survive the reset.
                program.Resolve<IActivatedProjectsRepository>().SetAllActivatedProjects(new ProjectActivation { EnableProjectActivation = true });
                program.Resolve<ILicenseRegistry>().WriteHolderName("Holder");
                var context = program.Context.TfsRequestContext;
                var registry = context.GetService<TeamFoundationRegistryService>();
                registry.SetValue(context, "/Other/Setting", "kept");

                // Bob is refused with 403, and the activation flag he could not reset is still
                // set.
                TfsServer.Instance.SignedInUser = TfsServer.Instance.FindIdentity("bob");
                Assert.Equal(403, Assert.IsType<HttpStatusCodeResult>(program.Request("About", "ResetAllSettings")).StatusCode);
                Assert.True(program.Resolve<IActivatedProjectsRepository>().GetAllActivatedProjects().EnableProjectActivation);

                // Alice's reset succeeds where bob's did not.
                TfsServer.Instance.SignedInUser = TfsServer.Instance.FindIdentity("alice");
                Assert.IsType<EmptyResult>(program.Request("About", "ResetAllSettings"));

                // No registry entry with "AldaVio" in its path remains. The activation flag falls
                // back to false, and the other key is untouched.
                Assert.DoesNotContain(registry.ReadEntries(context, "/**", false), entry => entry.Path.Contains("AldaVio"));
                Assert.False(program.Resolve<IActivatedProjectsRepository>().GetAllActivatedProjects().EnableProjectActivation);
                Assert.Equal("kept", registry.GetValue(context, "/Other/Setting"));
            }
        }

        [Fact]
        public void NoSurveyIsDueWithoutALicence()
        {
            using (var program = new DomainContainer())
            {
                // The seed holds no licence, so no survey is due.
                Assert.IsType<EmptyResult>(program.Request("Survey", "Index"));
            }
        }

        [Fact]
        public void TheTrialSurveyIsShownDuringATrialUntilDeferredForAWeekOrDismissed()
        {
            using (var program = new DomainContainer())
            {
                // One trial licence next to a commercial one is enough for the trial survey to be
                // shown first.
                License(program, FeatureConstants.Dashboard, LicenseType.Trial, 20);
                License(program, FeatureConstants.ProductBacklog, LicenseType.Commercial, 200);
                Assert.Equal("TrialSurveyDialog", Assert.IsType<ViewResult>(program.Request("Survey", "Index")).ViewName);

                // Deferring hides the trial survey for now. Index then falls through to the
                // recommendation survey, which the commercial licence allows.
                Assert.IsType<EmptyResult>(program.Request("Survey", "DeferTrialSurvey"));
                Assert.Equal("NpsSurveyDialog", Assert.IsType<ViewResult>(program.Request("Survey", "Index")).ViewName);
                var survey = program.Resolve<TrialSurvey>();
                // Eight days on, past the week of deferral, the trial survey is due again.
                Assert.True(survey.Access(DateTime.Now.AddDays(8)).ShowSurvey);

                // Dismissing stops it for good: even eight days on it is not shown.
                Assert.IsType<EmptyResult>(program.Request("Survey", "DismissTrialSurvey"));
                Assert.False(survey.Access(DateTime.Now.AddDays(8)).ShowSurvey);
            }
        }

        [Fact]
        public void TheRecommendationSurveyIsShownWithACommercialLicenceAndAgainNinetyDaysAfterDismissal()
        {
            using (var program = new DomainContainer())
            {
                // A commercial licence alone, with no trial, leads straight to the recommendation
                // survey.
                License(program, FeatureConstants.Dashboard, LicenseType.Commercial, 200);
                var page = Assert.IsType<ViewResult>(program.Request("Survey", "Index"));
                Assert.Equal("NpsSurveyDialog", page.ViewName);
                Assert.True(Assert.IsType<SurveyResponse>(page.Model).ShowSurvey);

                Assert.IsType<EmptyResult>(program.Request("Survey", "DismissNpsSurvey"));

                // Right after dismissal nothing is shown. At 91 days, past the ninety, the survey
                // is due again.
                Assert.IsType<EmptyResult>(program.Request("Survey", "Index"));
                Assert.True(program.Resolve<NpsSurvey>().Access(DateTime.Now.AddDays(91)).ShowSurvey);
            }
        }
    }
}
