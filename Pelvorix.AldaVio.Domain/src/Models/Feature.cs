/*
 * Wraps a backlog item as a feature, reading the title, description and acceptance criteria
 * straight from its work item fields. Start and end dates use field reference names that the
 * constructor looks up once in the project's product management configuration, so setting them
 * writes back into the wrapped item's fields. Child backlog items are kept in a separate list that
 * starts empty.
 */
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Projects;
using System;
using Pelvorix.AldaVio.Domain.Properties;

namespace Pelvorix.AldaVio.Domain.Models
{
    public class Feature
    {
        private const string DescriptionField = "System.Description";
        private const string AcceptanceCriteriaField = "Microsoft.VSTS.Common.AcceptanceCriteria";

        private readonly string startDateField;
        private readonly string endDateField;
        private readonly IBacklogItem backlogItem;
        public int Id { get { return backlogItem.Id; } }
        public string Title { get { return backlogItem.Title; } }
        public string Description { get { return (string)backlogItem.Fields[DescriptionField].Value; } }

        public string AcceptanceCriteria
        {
            get
            {
                // Templates without the acceptance criteria field give the not-applicable resource
                // text instead of a field value.
                if (!backlogItem.Fields.ContainsKey(AcceptanceCriteriaField))
                {
                    return Resources.NotApplicable;
                }
                return (string)backlogItem.Fields[AcceptanceCriteriaField].Value;
            }
        }

        public BacklogItems BacklogItems { get; set; }

        public DateTime? StartDate
        {
            // The nullable cast lets an unset field come back as null.
            get { return (DateTime?)backlogItem.Fields[startDateField].Value; }
            set { backlogItem.Fields[startDateField].Value = value; }
        }

        public DateTime? EndDate
        {
            get { return (DateTime?)backlogItem.Fields[endDateField].Value; }
            set { backlogItem.Fields[endDateField].Value = value; }
        }
        
        public Feature(IBacklogItem backlogItem)
        {
            this.backlogItem = backlogItem;
            // The field names are stored as strings at construction, so later changes to the
            // configuration do not affect this instance.
            this.startDateField = backlogItem.Project.AldaVioConfiguration.Features.ProductManagement.StartDateField.ReferenceName;
            this.endDateField = backlogItem.Project.AldaVioConfiguration.Features.ProductManagement.EndDateField.ReferenceName;
            BacklogItems = new BacklogItems();
        }

        public IBacklogItem AsBacklogItem()
        {
            return backlogItem;
        }
    }
}
