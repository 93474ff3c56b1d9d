using System;
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Core.Common;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.ProductManagement.Configuration;
using Pelvorix.AldaVio.Core.Tfs;
using Pelvorix.AldaVio.Domain.Services.Licensing;

namespace Pelvorix.AldaVio.Core.ProductManagement.Statistics
{
    /// <summary>
    /// Computes the statistics of features from their children, loading the children of all the
    /// given features with one query and one link query.
    /// </summary>
    public class FeatureStatisticsService
    {
        /// <summary>
        /// Compared with the item type ignoring case.
        /// </summary>
        private const string BugWorkItemType = "Bug";

        private readonly IWorkItemQueryService _queryService;
        private readonly IWorkItemLinkQueryService _linkQueryService;
        private readonly IIterationDao _iterationDao;
        private readonly IProjectDao _projectDao;
        private readonly ITfsStorage _storage;

        public FeatureStatisticsService(IWorkItemQueryService queryService, IWorkItemLinkQueryService linkQueryService,
            IIterationDao iterationDao, IProjectDao projectDao, ITfsStorage storage)
        {
            _queryService = queryService;
            _linkQueryService = linkQueryService;
            _iterationDao = iterationDao;
            _projectDao = projectDao;
            _storage = storage;
        }

        /// <summary>
        /// One entry per feature id, in the given order; a feature without children gets zero
        /// totals.
        /// </summary>
        public List<ChildrenStatistics> GetStatistics(ProjectConfiguration projectConfig, int[] featureIds)
        {
            // A children query with no source would match the children of every item.
            if (!featureIds.Any()) return new List<ChildrenStatistics>();

            var project = _projectDao.GetProject(projectConfig.ProjectName);
            var settings = new ProductManagementSettings(_storage, project.Guid);
            // With bounds 10 and 50, a value up to 10 is optional, 11 to 50 is important, and 51
            // or more is mandatory.
            var optionalUpperBound = settings.DashboardSunsetGraphOptionalUpperBound;
            var importantUpperBound = settings.DashboardSunsetGraphImportantUpperBound;

            var query = QueryBuilder.BuildFeatureChildrenQuery(featureIds, projectConfig);
            // One query feeds both the links and the items, so every linked id can be matched
            // against the loaded children.
            var links = _linkQueryService.GetLinks(query).ToSourceTargetDictionary();
            var iterations = new IterationProvider(new Guid(project.Guid), _iterationDao);
            var children = _queryService.GetWorkItems(query)
                .TrySelect(x => TypeMapper.ToFeatureWork(x, projectConfig, iterations))
                .GroupBy(x => x.Id)
                .ToDictionary(x => x.Key, x => x.First());

            return featureIds
                .Select(featureId => Calculate(
                    featureId,
                    links.Get(featureId, new List<int>()).Distinct().Where(children.ContainsKey).Select(id => children[id]).ToList(),
                    optionalUpperBound,
                    importantUpperBound))
                .ToList();
        }

        private static ChildrenStatistics Calculate(int featureId, List<FeatureWork> children, int optionalUpperBound, int importantUpperBound)
        {
            // A zero effort still counts as an item with effort.
            var withEffort = children.Where(x => x.HasEffort && x.Effort.HasValue).ToList();
            // A business value of 0 is left out of the value totals.
            var withValue = children.Where(x => x.HasBusinessValue && x.BusinessValue != 0).ToList();
            // As in the sunset graph, only items that have a business value field are put in a
            // band; an empty value counts as 0 and so as optional.
            var optional = withEffort.Where(x => x.HasBusinessValue && x.BusinessValue <= optionalUpperBound).ToList();
            // The bands do not overlap only while the optional bound is not above the important
            // bound.
            var important = withEffort.Where(x => x.HasBusinessValue && x.BusinessValue > optionalUpperBound && x.BusinessValue <= importantUpperBound).ToList();
            var mandatory = withEffort.Where(x => x.HasBusinessValue && x.BusinessValue > importantUpperBound).ToList();

            return new ChildrenStatistics
            {
                Id = featureId,
                IsStale = false,
                NumberOfChildren = children.Count,
                NumberOfOpenBugs = children.Count(x => !x.IsDone && string.Equals(x.Type, BugWorkItemType, StringComparison.OrdinalIgnoreCase)),
                NumberUnestimated = children.Count(x => x.HasEffort && !x.Effort.HasValue),
                NumberWithEffort = withEffort.Count,
                TotalEffort = withEffort.Sum(x => x.Effort.Value),
                NumberWithEffortCompleted = withEffort.Count(x => x.IsDone),
                TotalEffortCompleted = withEffort.Where(x => x.IsDone).Sum(x => x.Effort.Value),
                NumberWithValue = withValue.Count,
                TotalValue = withValue.Sum(x => x.BusinessValue),
                NumberWithValueCompleted = withValue.Count(x => x.IsDone),
                TotalValueCompleted = withValue.Where(x => x.IsDone).Sum(x => x.BusinessValue),
                TotalOptionalEffort = optional.Sum(x => x.Effort.Value),
                TotalOptionalCompletedEffort = optional.Where(x => x.IsDone).Sum(x => x.Effort.Value),
                TotalImportantEffort = important.Sum(x => x.Effort.Value),
                TotalImportantCompletedEffort = important.Where(x => x.IsDone).Sum(x => x.Effort.Value),
                TotalMandatoryEffort = mandatory.Sum(x => x.Effort.Value),
                TotalMandatoryCompletedEffort = mandatory.Where(x => x.IsDone).Sum(x => x.Effort.Value)
            };
        }
    }
}
