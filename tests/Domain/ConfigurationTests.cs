using System.Linq;
using Pelvorix.AldaVio.Domain.Exceptions;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Tests.Support;
using Xunit;

namespace Pelvorix.AldaVio.Tests.Domain
{
    public class ConfigurationTests
    {
        [Fact]
        public void TheScrumConfigurationFitsTheSeededProcessAndAWrongOneIsRefused()
        {
            using (var domain = new DomainContainer())
            {
                var project = domain.Context.Project.CurrentProject;
                // The validation message is passed as the failure text, so a failed check shows
                // why.
                Assert.True(project.AldaVioConfiguration.IsValid, project.AldaVioConfiguration.ValidationMessage);

                var wrong = domain.Resolve<IAldaVioConfigurationReader>().GetTemplateConfigurations().FindByTemplateName("Scrum");
                // Renaming the first visible work item type of the Scrum template must make
                // Validate return false and leave a message.
                wrong.VisibleWorkItemTypes.First().Name = "User Story";
                Assert.False(wrong.Validate(project));
                Assert.False(string.IsNullOrEmpty(wrong.ValidationMessage));
            }
        }
    }
}
