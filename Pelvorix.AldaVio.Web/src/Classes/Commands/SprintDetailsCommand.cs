/*
 * Answers the planning board and the task board with the same JSON sprint summary, because both
 * public Execute overloads ignore the board and pass the parameters to one private method. That
 * method reads a single backlog id, loads that backlog for the user's current project, and
 * serializes a details object whose title is the sprint's start and end dates and whose
 * description is its sprint goal. Only the injected dependencies are kept between calls.
 */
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
        readonly IUserContext userContext;
        readonly JsonSerializationService jsonSerializer;

        public SprintDetailsCommand(
            IBacklogRepository backlogRepository,
            IUserContext userContext,
            JsonSerializationService jsonSerializer)
        {
            this.backlogRepository = backlogRepository;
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
            var backlog = backlogRepository.GetBacklog(project, backlogId, true);

            // An iteration without dates is no sprint: returns a placeholder with the default title
            // and an empty description.
            if (!backlog.StartDate.HasValue)
                return jsonSerializer.Serialize(new WorkItemDetailsDto { Title = Resources.SprintDetails, Description = string.Empty });

            // A sprint with a start date but no end date gets a title ending in " - ", because
            // GetDate turns a missing date into an empty string.
            var startDate = GetDate(backlog.StartDate);
            var finishDate = GetDate(backlog.EndDate);
            // With no details, the description is null rather than empty.
            var goal = backlog.Details == null ? null : backlog.Details.SprintGoal;

            var workItemDetails = new WorkItemDetailsDto
            {
                Title = startDate + " - " + finishDate,
                Description = goal
            };

            return jsonSerializer.Serialize(workItemDetails);
        }

        static int GetBacklogId(string parameters)
        {
            // Takes exactly one id; an empty value, a list such as "12,34" or any non-number
            // throws.
            return int.Parse(parameters);
        }

        static string GetDate(DateTime? date)
        {
            // The short date format follows the current culture.
            return date.HasValue ? date.Value.ToShortDateString() : string.Empty;
        }
    }
}
