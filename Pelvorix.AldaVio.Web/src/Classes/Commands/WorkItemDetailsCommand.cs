/*
 * Returns a work item's title and description as JSON for both the planning board and the task
 * board. Both entry points ignore the board and share one private path. That path parses the id,
 * loads the item through the DAO, and formats its description field. Which field is read depends
 * on the project configuration for the item's type.
 */
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Domain.Services.Serialization;
using Pelvorix.AldaVio.Web.Classes.Commands.PlanningBoard;
using Pelvorix.AldaVio.Web.Classes.Commands.TaskBoard;
using Pelvorix.AldaVio.Web.Classes.Dto;
using Pelvorix.AldaVio.Web.UI;
using Pelvorix.AldaVio.Web.UI.Pages;
using System.Web;

namespace Pelvorix.AldaVio.Web.Classes.Commands
{
    public class WorkItemDetailsCommand : IPlanningBoardCommand, ITaskBoardCommand
    {
        private readonly IWorkItemDao workItemDao;
        private readonly IUserContext userContext;
        private readonly JsonSerializationService jsonSerializer;

        public WorkItemDetailsCommand(IWorkItemDao workItemDao, IUserContext userContext, JsonSerializationService jsonSerializer)
        {
            this.workItemDao = workItemDao;
            this.jsonSerializer = jsonSerializer;
            this.userContext = userContext;
        }

        public string Execute(IPlanningBoard planningBoard, string parameters)
        {
            return Execute(parameters);
        }

        public string Execute(ITaskBoard taskBoard, string parameters)
        {
            return Execute(parameters);
        }

        private string Execute(string parameters)
        {
            // The parameters string must be just the numeric id. Any other text throws a
            // FormatException.
            var id = GetBacklogItemId(parameters);

            var workItem = workItemDao.GetWorkItem(id);

            var dto = new WorkItemDetailsDto
            {
                Title = workItem.Title,
                Description = FormatDescription(workItem)
            };

            return jsonSerializer.Serialize(dto);
        }

        private string FormatDescription(WorkItem workItem)
        {
            // The description field name comes from the project configuration entry for this work
            // item type, not from a fixed field.
            var descriptionFieldName = userContext.Project.CurrentProject.AldaVioConfiguration.VisibleWorkItemTypes
                .GetWorkItemType(workItem.Type.Name).DescriptionField;

            var description = workItem.Fields[descriptionFieldName];

            // Only HTML fields skip encoding. Every other field type falls through to the encoded
            // branch.
            if (description.FieldDefinition.FieldType == FieldType.Html)
            {
                //justification for doing this:
                //HTML descriptions are returnd encoded, so encoding them again here 
                //causes them to double encode.
                //If you just pass them through, FireFox encodes the text that should
                //be part of the HTML tags
                return (description.Value ?? string.Empty).ToString();  
            }

            // Non-HTML text is HTML-encoded and wrapped in a pre element, which keeps its line
            // breaks and spacing when shown. A null value becomes an empty pre element.
            return "<pre style='font-family:tahoma,geneva,arial,helvetica,sans-serif;'>" + HttpUtility.HtmlEncode((description.Value ?? string.Empty).ToString()) + "</pre>";
        }

        private static int GetBacklogItemId(string parameters)
        {
            return int.Parse(parameters);
        }
    }
}
