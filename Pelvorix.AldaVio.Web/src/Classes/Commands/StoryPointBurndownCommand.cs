/*
 * Builds the story point burndown chart data as JSON for the planning board, the task board and
 * the report viewer alike. Each of the three interface entry points ignores its board argument and
 * delegates to one private method. That method asks the burndown service for the points of the
 * current project, iteration and area, then pairs them with localized chart labels.
 */
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Domain.Services.Serialization;
using Pelvorix.AldaVio.Web.Classes.Dto;
using Pelvorix.AldaVio.Web.Classes.Commands.PlanningBoard;
using Pelvorix.AldaVio.Web.Classes.Commands.TaskBoard;
using Pelvorix.AldaVio.Web.UI.Pages;
using Pelvorix.AldaVio.Web.AldaVio.Classes.Commands;
using Pelvorix.AldaVio.Web.AldaVio.UI.Pages;

namespace Pelvorix.AldaVio.Web.Classes.Commands
{
    public class StoryPointBurndownCommand : IPlanningBoardCommand, ITaskBoardCommand, IReportViewerCommand
    {
        private readonly IStoryPointBurndownService storyPointBurndown;
        private readonly JsonSerializationService jsonSerializer;
        private readonly IUserContext userContext;

        public StoryPointBurndownCommand(IStoryPointBurndownService storyPointBurndown, JsonSerializationService jsonSerializer, IUserContext userContext)
        {
            this.jsonSerializer = jsonSerializer;
            this.storyPointBurndown = storyPointBurndown;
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

        public string Execute(IReportViewer reportViewer, string parameters)
        {
            return Execute(parameters);
        }

        private string Execute(string parameters)
        {
            // Points come from the service, called with the project name, an empty string, false,
            // and the context's iteration and area ids. The other fields are localized resource
            // strings plus the fixed unit pts, so the client receives every label it shows from
            // here.
            var result = new BurndownDataDto
            {
                Points = storyPointBurndown.GetStoryPointBurndownPoints(userContext.Project.CurrentProject.Name, string.Empty, false, userContext.Project.IterationId, userContext.Project.AreaId),
                ChartTitle = Resources.StoryPointBurndown,
                BurndownRemainingLegendLabel = Resources.StoryPointsRemaining,
                BurndownIdealTrendLegendLabel = Resources.BurndownIdealTrend,
                NoDataMessage = Resources.NoBurndownData,
                DateTooltipLabel = Resources.Date,
                RemainingTooltipLabel = Resources.StoryPointsRemaining,
                ChartUnit = "pts"
            };

            return jsonSerializer.Serialize(result);
        }
    }
}
