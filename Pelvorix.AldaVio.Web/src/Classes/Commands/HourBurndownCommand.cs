/*
 * Builds one hour-burndown chart payload for three kinds of page by routing each interface's
 * Execute to a single private method. The points come from the burndown service for the user's
 * current project, iteration and area, and the chart labels come from resources. The result is
 * serialized with the injected JSON serializer. Every call reads the user context afresh, so the
 * chart follows whichever project, iteration and area are current when the command runs.
 */
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Web.Classes.Dto;
using Pelvorix.AldaVio.Web.Classes.Commands.PlanningBoard;
using Pelvorix.AldaVio.Web.Classes.Commands.TaskBoard;
using Pelvorix.AldaVio.Web.UI.Pages;
using Pelvorix.AldaVio.Web.AldaVio.Classes.Commands;
using Pelvorix.AldaVio.Web.AldaVio.UI.Pages;
using Pelvorix.AldaVio.Domain.Services.Serialization;
using Resources = Pelvorix.AldaVio.Domain.Properties.Resources;

namespace Pelvorix.AldaVio.Web.Classes.Commands
{
    /// <summary>
    /// The planning board, task board and report viewer all get the same burndown JSON, and the
    /// parameters are ignored.
    /// </summary>
    public class HourBurndownCommand : IPlanningBoardCommand, ITaskBoardCommand, IReportViewerCommand
    {
        private readonly IHourBurndownService hourBurndown;
        private readonly JsonSerializationService jsonSerializer;
        private readonly IUserContext userContext;

        public HourBurndownCommand(IHourBurndownService hourBurndown, JsonSerializationService jsonSerializer, IUserContext userContext)
        {
            this.jsonSerializer = jsonSerializer;
            this.hourBurndown = hourBurndown;
            this.userContext = userContext;
        }

        /// <summary>
        /// The page argument is unused in all three overloads; they exist only so the class
        /// satisfies each command interface.
        /// </summary>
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

        /// <summary>
        /// The service's second and third arguments are fixed as an empty string and false. The
        /// incoming parameters are never read, so no caller input changes the points.
        /// </summary>
        private string Execute(string parameters)
        {
            // Labels come from resources, and the unit "h" marks the values as hours.
            BurndownDataDto burndownDataOutput = new BurndownDataDto
            {
                Points = this.hourBurndown.GetHourBurndownPoints(userContext.Project.CurrentProject, string.Empty, false, userContext.Project.IterationId, userContext.Project.AreaId),
                ChartTitle = Resources.BurndownTitle,
                BurndownRemainingLegendLabel = Resources.BurndownRemaining,
                BurndownIdealTrendLegendLabel = Resources.BurndownIdealTrend,
                NoDataMessage = Resources.NoBurndownData,
                DateTooltipLabel = Resources.Date,
                RemainingTooltipLabel = Resources.BurndownRemaining,
                ChartUnit = "h"
            };

            return this.jsonSerializer.Serialize(burndownDataOutput);
        }
    }
}
