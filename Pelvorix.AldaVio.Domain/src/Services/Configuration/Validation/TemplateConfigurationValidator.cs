/*
 * Checks a template configuration against a project by handing each of its sections to its own
 * validator, one after another in a fixed order.
 */
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services.Configuration.Validation.CardItems;
using Pelvorix.AldaVio.Domain.Services.Configuration.Validation.FeaturesItems;
using Pelvorix.AldaVio.Domain.Services.Configuration.Validation.Pages;
using Pelvorix.AldaVio.Domain.Services.Configuration.Validation.WorkItemTypes;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.Validation
{
    public class TemplateConfigurationValidator
    {
        /// <summary>
        /// Each section validator is created once with this instance and reused by every Validate
        /// call on it.
        /// </summary>
        private readonly CardStylesValidator cardStylesValidator = new CardStylesValidator();
        private readonly TaskBoardValidator taskboardValidator = new TaskBoardValidator();
        private readonly PlanningBoardValidator planningBoardValidator = new PlanningBoardValidator();
        private readonly FeaturesValidator featuresValidator = new FeaturesValidator();
        private readonly WorkItemTypesValidator workItemTypesValidator = new WorkItemTypesValidator();
        private readonly StateConfigurationValidator stateConfigurationValidator = new StateConfigurationValidator();

        /// <summary>
        /// A null configuration throws a NullReferenceException at the first section access, before
        /// any validator runs; how a failing section is reported is left to its validator.
        /// </summary>
        public void Validate(AldaVioConfiguration configuration, IProject project)
        {
            // Features is the only section checked together with another part of the
            // configuration, the system fields.
            featuresValidator.Validate(configuration.Features, configuration.SystemFields, project);
            cardStylesValidator.Validate(configuration.CardStyles, project);
            taskboardValidator.Validate(configuration.TaskBoard, project);
            planningBoardValidator.Validate(configuration.PlanningBoard, project);
            workItemTypesValidator.Validate(configuration.VisibleWorkItemTypes, project);
            // State configuration is checked last, so it runs only if the five earlier calls
            // return normally.
            stateConfigurationValidator.Validate(configuration.StateConfiguration, project);
        }
    }
}
