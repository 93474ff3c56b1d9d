/*
 * Serves as the XML root for a template's board settings: visible work item types, card styles,
 * planning and task boards, features and state configuration. GetUsedFields merges fixed system
 * fields with the fields that the boards, the features and the work item type reference, giving
 * the field names one backlog item type needs. The project-wide overload takes the union over
 * every visible type. Validate runs the template validator and records a validation failure in
 * IsNotValid instead of throwing it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using log4net;
using Pelvorix.AldaVio.Exceptions;
using Pelvorix.AldaVio.Projects;
using Pelvorix.AldaVio.Services.Configuration.CardItems;
using Pelvorix.AldaVio.Services.Configuration.FeaturesItems;
using Pelvorix.AldaVio.Services.Configuration.Pages;
using Pelvorix.AldaVio.Services.Configuration.Validation;
using Pelvorix.AldaVio.Services.Configuration.Types;
using Pelvorix.AldaVio.Services.Configuration.Validation.ColumnItems;

namespace Pelvorix.AldaVio.Services.Configuration
{
    [XmlRoot]
    public class TemplateConfiguration
    {
        /// <summary>
        /// Every section starts as an empty instance, so a newly constructed template can be
        /// queried without null checks.
        /// </summary>
        public TemplateConfiguration()
        {
            VisibleWorkItemTypes = new VisibleWorkItemTypes();
            CardStyles = new CardStyles();
            PlanningBoard = new PlanningBoard();
            TaskBoard = new TaskBoard();
            Features = new Features();
            StateConfiguration = new StateConfiguration();
        }

        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// A new list is built on every read, so callers can change it freely. These names are
        /// always part of both GetUsedFields results.
        /// </summary>
        public List<string> SystemFields
        {
            get
            {
                return new List<string>()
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

        /// <summary>
        /// Only Validate sets this in this class, and it never resets it to false. Once one
        /// validation fails, later passing calls still return false.
        /// </summary>
        public bool IsNotValid { get; set; }

        public bool IsValid { get { return !IsNotValid; } }

        private static readonly ILog ConfigurationValidationLog = LogManager.GetLogger("AldaVioXmlConfigurationValidation");

        public List<string> GetUsedFields(BacklogItemType backlogItemType, IProject project)
        {
            // The set starts with the system fields, and HashSet union drops names that appear in
            // several sections.
            var fields = new HashSet<string>(SystemFields);
            var workItemType = VisibleWorkItemTypes.GetWorkItemType(backlogItemType.Name);

            fields.UnionWith(PlanningBoard.GetUsedFields(backlogItemType));
            fields.UnionWith(TaskBoard.GetUsedFields(backlogItemType));
            fields.UnionWith(Features.GetUsedFields(backlogItemType, project));

            // The description and blocked fields are optional, so each is added only when it is
            // non-empty.
            if (!string.IsNullOrEmpty(workItemType.DescriptionField))
            {
                fields.Add(workItemType.DescriptionField);
            }

            if (!string.IsNullOrEmpty(workItemType.BlockedField))
            {
                fields.Add(workItemType.BlockedField);
            }

            return fields.ToList();
        }

        public List<string> GetUsedFields(IProject project)
        {
            var usedFields = new HashSet<string>(SystemFields);

            foreach (var workItemType in VisibleWorkItemTypes)
            {
                // Each visible type is wrapped in a new BacklogItemType with only Name set.
                usedFields.UnionWith(GetUsedFields(new BacklogItemType { Name = workItemType.Name }, project));
            }

            return usedFields.ToList();
        }

        public bool Validate(IProject project)
        {
            var validator = new TemplateConfigurationValidator();
            // Only ConfigurationValidationException is caught. It marks the template invalid and
            // logs a warning prefixed with the template name. Any other exception propagates.
            try
            {
                validator.Validate(this,project);
            }
            catch (ConfigurationValidationException e)
            {
                IsNotValid = true;
                ConfigurationValidationLog.WarnFormat("{0}: {1}", Name, e.Message);
            }
            return IsValid;
        }
    }
}
