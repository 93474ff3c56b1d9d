using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services.BurndownChart;

namespace Pelvorix.AldaVio.Domain.Services
{
    /// <summary>
    /// Builds a burndown chart whose first series holds the hours of work remaining per day on the
    /// items that are not done, with ideal and projected lines added after it.
    /// </summary>
    public class HourBurndownService : IHourBurndownService
    {
        private readonly IBurndownRepository burndownRepository;
        private readonly IProjectRepository projectRepository;

        public HourBurndownService(IBurndownRepository burndownRepository, IProjectRepository projectRepository)
        {
            this.burndownRepository = burndownRepository;
            this.projectRepository = projectRepository;
        }

        public CategorizedChartData GetHourBurndownPoints(string projectName, string teamId, bool ignoreTeamClassification, int backlogId, int areaId)
        {
            // The project is resolved with the team id as well as the name.
            return GetHourBurndownPoints(projectRepository.GetProject(projectName, teamId), teamId, ignoreTeamClassification, backlogId, areaId);
        }

        public CategorizedChartData GetHourBurndownPoints(IProject project, string teamId, bool ignoreTeamClassification, int backlogId, int areaId, bool calculateFirstDayOnly = false)
        {
            var configuration = project.AldaVioConfiguration;
            var doneColumn = configuration.TaskBoard.Columns.DoneColumn;
            var workRemainingField = configuration.Features.Statistics.WorkRemainingField;

            var burndownData = new CategorizedChartData();
            var burndown = new Serie { Id = "burndown" };
            burndownData.Series.Add(burndown);
            // Called once per day. Each call adds a category and a point together, so the two
            // lists stay index-aligned.
            burndownRepository.LoadBurndownData(project, teamId, ignoreTeamClassification, backlogId, areaId, (date, workItems) =>
            {
                burndownData.Categories.Add(date);
                // A day without work items gives a null point, not zero. Example: remaining 5 and
                // 3 on open items plus 2 on a done item sums to 8.
                burndown.Points.Add(new CategorizedChartPoint { Value = workItems == null ? (double?)null : workItems.Cast<WorkItem>().Sum(w => RemainingWork(w, workRemainingField, doneColumn)) });
            }, calculateFirstDayOnly);

            // The ideal serie joins the series before the projected one is generated, so the
            // projected generator sees it.
            AddSerie(new IdealBurndownSerieGenerator(), burndownData);
            AddSerie(new ProjectedBurndownSerieGenerator(0), burndownData);
            return burndownData;
        }

        private static void AddSerie(IChartSerieGenerator generator, CategorizedChartData burndown)
        {
            var serie = generator.GenerateSerie(burndown);
            // A serie with no points is left out of the chart.
            if (serie.Points.Any()) burndown.Series.Add(serie);
        }

        private static double RemainingWork(WorkItem workItem, Configuration.FeaturesItems.FeatureField workRemainingField, Configuration.ColumnsItems.Column doneColumn)
        {
            // Items whose type lacks the work remaining field count as zero.
            if (!workRemainingField.CanCalculateFor(workItem))
                return 0;
            var type = new BacklogItemType { Name = workItem.Type.Name };
            // Items in a done state count as zero, whatever hours they still carry.
            if (doneColumn.ColumnStates.GetWorkItemTypeStates(type).States.Contains(workItem.State))
                return 0;
            // A null field value counts as zero.
            return Convert.ToDouble(workItem.Fields[workRemainingField.ReferenceName].Value ?? 0d);
        }
    }
}
