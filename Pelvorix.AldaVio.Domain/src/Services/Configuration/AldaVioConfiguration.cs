/*
 * XML-serialized configuration for one process template, holding the visible work item types, card
 * styles, board settings, feature settings and state configuration. GetUsedFields gathers the
 * field reference names that the boards and features need, either for one type or for every
 * visible type, always including a fixed set of system fields. Validate runs the template
 * validator and records a failure in IsNotValid and ValidationMessage. A configuration already
 * marked invalid, including one the reader failed to load, is not validated again.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Pelvorix.AldaVio.Domain.Exceptions;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services.Configuration.CardItems;
using Pelvorix.AldaVio.Domain.Services.Configuration.FeaturesItems;
using Pelvorix.AldaVio.Domain.Services.Configuration.Pages;
using Pelvorix.AldaVio.Domain.Services.Configuration.Types;
using Pelvorix.AldaVio.Domain.Services.Configuration.Validation;
using log4net;
using System.Linq;

namespace Pelvorix.AldaVio.Domain.Services.Configuration
{
    [XmlRoot]
    public class AldaVioConfiguration
    {
        /// <summary>
        /// Same logger name the reader's default constructor uses, so load and validation warnings
        /// go to one log.
        /// </summary>
        private static readonly ILog ConfigurationValidationLog = LogManager.GetLogger("AldaVioXmlConfigurationValidation");

        [XmlAttribute]
        public string Name { get; set; }

        public AldaVioConfiguration()
        {
            VisibleWorkItemTypes = new VisibleWorkItemTypes();
            CardStyles = new CardStyles();
            PlanningBoard = new PlanningBoard();
            TaskBoard = new TaskBoard();
            Features = new Features();
            StateConfiguration = new StateConfiguration();

            OptionalFields = new List<string>();
        }

        public List<string> SystemFields
        {
            get
            {
                // A new list is built on each read, so changes a caller makes to it do not carry
                // over.
                return new List<string>
                {
                    "System.Id", 
                    "System.IterationId", 
                    "System.AreaId", 
                    "System.State", 
                    "System.Title", 
                    "System.Description",
                    "System.TeamProject",
                    "System.WorkItemType",
                    "System.ChangedDate"
                };
            }
        }

        /// <summary>
        /// Starts empty; each entry is added to a type's used fields only when the project defines
        /// that field on that type.
        /// </summary>
        public List<string> OptionalFields { get; private set; }

        [XmlArray, XmlArrayItem("WorkItemType")]
        public VisibleWorkItemTypes VisibleWorkItemTypes { get; set; }

        [XmlArray, XmlArrayItem("CardStyle")]
        public CardStyles CardStyles { get; set; }

        [XmlElement] 
        public PlanningBoard PlanningBoard { get; set; }

        [XmlElement]
        public TaskBoard TaskBoard { get; set; }

        [XmlElement]
        public Features Features { get; set; }

        [XmlArray, XmlArrayItem("WorkItemType")]
        public StateConfiguration StateConfiguration { get; set; }

        public string ValidationMessage { get; set; }

        public bool IsNotValid { get; set; }
        public bool IsValid { get { return !IsNotValid; } }

        public List<string> GetUsedFields(BacklogItemType backlogItemType, IProject project)
        {
            var usedFields = new HashSet<string>(SystemFields);

            // Optional fields are kept only where the project has them for this type name.
            usedFields.UnionWith(OptionalFields.Where(f => project.ContainsField(f, backlogItemType.Name)));

            var visibleWorkItemType = VisibleWorkItemTypes.GetWorkItemType(backlogItemType.Name);

            usedFields.UnionWith(PlanningBoard.GetUsedFields(backlogItemType));
            usedFields.UnionWith(TaskBoard.GetUsedFields(backlogItemType));
            usedFields.UnionWith(Features.GetUsedFields(backlogItemType, project));

            // Assignment, description and blocked fields are per-type settings added only when
            // configured; the HashSet drops any that repeat a system or board field.
            if (!string.IsNullOrEmpty(visibleWorkItemType.AssignmentField))
                usedFields.Add(visibleWorkItemType.AssignmentField);

            if (!string.IsNullOrEmpty(visibleWorkItemType.DescriptionField))
                usedFields.Add(visibleWorkItemType.DescriptionField);

            if (!string.IsNullOrEmpty(visibleWorkItemType.BlockedField))
                usedFields.Add(visibleWorkItemType.BlockedField);

            return usedFields.ToList();
        }

        public List<string> GetUsedFields(IProject project)
        {
            // Optional fields enter through each visible type below, only where that type has them.
            var usedFields = new HashSet<string>(SystemFields);

            foreach (var visibleWorkItemType in VisibleWorkItemTypes)
            {
                // Each visible type is passed as a new BacklogItemType with only its name set, and
                // the per-type results are merged into one set.
                usedFields.UnionWith(GetUsedFields(new BacklogItemType { Name = visibleWorkItemType.Name }, project));
            }
            
            return usedFields.ToList();
        }

        public bool Validate(IProject project)
        {
            // A configuration marked invalid earlier, for example by the reader on a load failure,
            // returns false without running the validator.
            if (IsNotValid) { return false; }

            var validator = new TemplateConfigurationValidator();
            try
            {
                validator.Validate(this, project);
            }
            catch (ConfigurationValidationException ex)
            {
                // Only ConfigurationValidationException is caught, so any other exception from the
                // validator reaches the caller; the warning is logged with the configuration name.
                IsNotValid = true;
                ValidationMessage = ex.Message;
                ConfigurationValidationLog.WarnFormat("{0}: {1}", Name, ex.Message);
            }

            return IsValid;
        }
    }
}
