using System;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services.Serialization;
using Pelvorix.AldaVio.Web.Classes.Commands.PlanningBoard;
using Pelvorix.AldaVio.Web.Classes.Commands.TaskBoard;
using Pelvorix.AldaVio.Web.Classes.Dto;
using Pelvorix.AldaVio.Web.UI.Pages;
using Pelvorix.AldaVio.Domain.Properties;

namespace Pelvorix.AldaVio.Web.Classes.Commands
{
    public class SprintDetailsCommand : IPlanningBoardCommand, ITaskBoardCommand
    {
        readonly IBacklogRepository backlogRepository;
        readonly IWorkItemDao workItemDao;
        readonly IUserContext userContext;
        readonly JsonSerializationService jsonSerializer;

        public SprintDetailsCommand(
            IBacklogRepository backlogRepository,
            IWorkItemDao workItemDao, 
            IUserContext userContext,
            JsonSerializationService jsonSerializer)
        {
            this.backlogRepository = backlogRepository;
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

        /// <summary>
        /// Returns JSON with the sprint dates as the title and the sprint goal as the description.
        /// </summary>
        string Execute(string parameters)
        {
            var backlogId = GetBacklogId(parameters);
            var project = userContext.Project.CurrentProject;
            var backlog = backlogRepository.GetBacklog(project, backlogId);

            // No sprint work item yet: returns a placeholder with the default title and an empty
            // description.
            if (backlog.SprintWorkItemId == 0)
                return jsonSerializer.Serialize(new WorkItemDetailsDto { Title = Resources.SprintDetails, Description = string.Empty });
            
            var sprint = project.ConfigurationEngine.FindSprintFor(backlog);
            var workItem = workItemDao.GetWorkItem(backlog.SprintWorkItemId);
            var startDate = GetDateFromField(workItem, sprint.StartDateField);
            var finishDate = GetDateFromField(workItem, sprint.FinishDateField);
            var goal = GetStringFromField(workItem, sprint.GoalField);

            var workItemDetails = new WorkItemDetailsDto
            {
                Title = startDate + " - " + finishDate,
                Description = goal
            };

            return jsonSerializer.Serialize(workItemDetails);
        }

        static int GetBacklogId(string parameters)
        {
            return int.Parse(parameters);
        }

        static string GetDateFromField(WorkItem workItem, string fieldName)
        {
            // A value that is not a DateTime gives an empty string instead of throwing.
            var date = workItem.Fields[fieldName].Value as DateTime?;
            return date.HasValue ? date.Value.ToShortDateString() : string.Empty;
        }

        static string GetStringFromField(WorkItem workItem, string fieldName)
        {
            // The goal field is optional. If no field is configured, an empty goal is returned
            // without reading the work item.
            if (string.IsNullOrEmpty(fieldName)) return string.Empty;
            var value = workItem.Fields[fieldName].Value;
            return value == null ? string.Empty : value.ToString();
        }
    }
}
