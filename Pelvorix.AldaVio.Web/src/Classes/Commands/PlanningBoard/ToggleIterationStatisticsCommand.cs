/*
 * Parses a three-part comma-separated parameters string and can flip the iteration's expanded
 * state in the user's planning board view. It returns statistics JSON only when the iteration ends
 * up expanded and the caller asked for a calculation. The expanded state is read and written
 * through the user context view, so the toggle and the later check see the same state. Statistics
 * come from the statistics service for the current project and are wrapped with the template's
 * features before serialization.
 */
using Pelvorix.AldaVio.Domain.Services.Configuration.FeaturesItems;
using Pelvorix.AldaVio.Domain.Services.Serialization;
using Pelvorix.AldaVio.Domain.Services.Statistics;
using Pelvorix.AldaVio.Web.Classes.Dto;
using Pelvorix.AldaVio.Web.UI.Pages;
using System;

namespace Pelvorix.AldaVio.Web.Classes.Commands.PlanningBoard
{
    /// <summary>
    /// Expands or collapses an iteration and returns its statistics as JSON when requested.
    /// </summary>
    public class ToggleIterationStatisticsCommand : IPlanningBoardCommand
    {
        private readonly IUserContext userContext;
        private readonly IStatisticsService statisticsService;
        private readonly JsonSerializationService jsonSerializer;

        /// <summary>
        /// Read from the current project's configuration on each access, so the DTO gets the
        /// features of the project current when Execute runs.
        /// </summary>
        public Features Features
        {
            get
            {
                return this.userContext.Project.CurrentProject.AldaVioConfiguration.Features;
            }
        }

        public ToggleIterationStatisticsCommand(IUserContext userContext, IStatisticsService statisticsService, JsonSerializationService jsonSerializer)
        {
            this.userContext = userContext;
            this.statisticsService = statisticsService;
            this.jsonSerializer = jsonSerializer;
        }

        /// <summary>
        /// parameters takes the form "iterationId,calculate,toggle". For example, "4,true,true"
        /// toggles iteration 4 and then computes its statistics.
        /// </summary>
        public string Execute(IPlanningBoard planningBoard, string parameters)
        {
            // All three values are parsed before anything is toggled. A string with fewer than
            // three parts throws IndexOutOfRangeException from the parser that reads the missing
            // index, and the view is left unchanged.
            int iterationId = GetIterationIdFromParameters(parameters);
            bool calculateStatistics = GetCalculateStatisticsFromParameters(parameters);
            bool toggleRequested = GetToggleFromParameters(parameters);

            // The toggle runs before the expanded check, so the statistics decision sees the new
            // state.
            if (toggleRequested)
            {
                this.userContext.View.PlanningBoardIterationView.Toggle(iterationId);
            }

            if (ShouldCalculateStatistics(iterationId, calculateStatistics))
            {
                IIterationStatistics statistics = CalculateStatistics(iterationId);
                IterationStatisticsDto iterationStatisticsOutput = new IterationStatisticsDto(statistics, Features);
                return this.jsonSerializer.Serialize(iterationStatisticsOutput);
            }
            
            // A collapsed iteration or calculate=false returns an empty string.
            return string.Empty;
        }

        /// <summary>
        /// For an expanded iteration, the calculate flag decides; a collapsed one gives false
        /// regardless. For example, "4,true,false" with iteration 4 collapsed returns an empty
        /// string without calling the service.
        /// </summary>
        private bool ShouldCalculateStatistics(int iterationId, bool calculateStatistics)
        {
            return IsIterationDetailsView(iterationId) ? calculateStatistics : false;
        }

        /// <summary>
        /// Int32.Parse throws FormatException when the first part is not numeric, for example
        /// "abc,true,true".
        /// </summary>
        private static int GetIterationIdFromParameters(string parameters)
        {
            string[] parametersArray = parameters.Split(',');
            return Int32.Parse(parametersArray[0]);
        }

        /// <summary>
        /// Convert.ToBoolean accepts "true" or "false" in any letter case, with surrounding
        /// whitespace. It throws FormatException for other text such as "1" or "yes".
        /// </summary>
        private static bool GetCalculateStatisticsFromParameters(string parameters)
        {
            string[] parametersArray = parameters.Split(',');
            return Convert.ToBoolean(parametersArray[1]);
        }

        private static bool GetToggleFromParameters(string parameters)
        {
            string[] parametersArray = parameters.Split(',');
            return Convert.ToBoolean(parametersArray[2]);
        }

        private IIterationStatistics CalculateStatistics(int iterationId)
        {
            return this.statisticsService.CalculateFor(this.userContext.Project.CurrentProject, iterationId);
        }

        private bool IsIterationDetailsView(int iterationId)
        {
            return this.userContext.View.PlanningBoardIterationView.IsIterationExpanded(iterationId);
        }
    }
}
