using System;
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.Tfs;

namespace Pelvorix.AldaVio.Core.ProductManagement.Statistics
{
    /// <summary>
    /// Sums the statistics of the features under each initiative; only the features the team sees
    /// are counted.
    /// </summary>
    public class InitiativeStatisticsSource : IInitiativeStatisticsSource
    {
        private readonly IWorkItemLinkQueryService _linkQueryService;
        private readonly IProjectDao _projectDao;
        private readonly IFeatureStatistics _featureStatistics;

        public InitiativeStatisticsSource(IWorkItemLinkQueryService linkQueryService, IProjectDao projectDao, IFeatureStatistics featureStatistics)
        {
            _linkQueryService = linkQueryService;
            _projectDao = projectDao;
            _featureStatistics = featureStatistics;
        }

        /// <summary>
        /// Load returns one entry per id, in the order given, so First is the entry for
        /// initiativeId.
        /// </summary>
        public ChildrenStatistics Get(ProjectConfiguration config, int initiativeId, Guid? teamId)
        {
            return Load(config, new[] { initiativeId }, teamId).First();
        }

        /// <summary>
        /// With loadAllAtOnce the features of all initiatives are found with one link query and
        /// their statistics fetched in one batch; otherwise each initiative is loaded on its own.
        /// </summary>
        public IEnumerable<ChildrenStatistics> Get(ProjectConfiguration config, int[] initiativeIds, bool loadAllAtOnce, Guid? teamId)
        {
            if (loadAllAtOnce)
                return Load(config, initiativeIds, teamId);

            // Each initiative gets its own project lookup, link query and statistics batch. The
            // results keep the order of initiativeIds.
            return initiativeIds.Select(id => Get(config, id, teamId)).ToList();
        }

        private List<ChildrenStatistics> Load(ProjectConfiguration config, int[] initiativeIds, Guid? teamId)
        {
            // An empty id list returns an empty list before any server call.
            if (!initiativeIds.Any()) return new List<ChildrenStatistics>();

            var project = _projectDao.GetProject(config.ProjectName);
            var teamRestrictions = _projectDao.GetTeamRestrictions(project.Name, teamId);
            // The team restrictions narrow the link query to the features the team sees. The
            // statistics step below adds no team filter of its own.
            var query = QueryBuilder.BuildFeatureQuery(initiativeIds, config, teamRestrictions);
            var links = _linkQueryService.GetLinks(query).ToSourceTargetDictionary();

            // Distinct fetches a feature under two initiatives only once. An initiative with no
            // links adds nothing through the empty default list.
            var featureIds = initiativeIds.SelectMany(id => links.Get(id, new List<int>())).Distinct().ToArray();
            // GetAll must not return two statistics with the same Id, or ToDictionary throws.
            var featureStatistics = _featureStatistics.GetAll(config, featureIds).ToDictionary(x => x.Id);

            // A feature linked twice to one initiative is counted once, and a feature with no
            // returned statistics is skipped. For example, links 5 -> 7, 7, 9 sum features 7 and
            // 9. A repeated initiative id gives a repeated entry.
            return initiativeIds
                .Select(id => Sum(id, links.Get(id, new List<int>()).Distinct().Where(featureStatistics.ContainsKey).Select(x => featureStatistics[x]).ToList()))
                .ToList();
        }

        /// <summary>
        /// An empty feature list gives all sums 0 and IsStale false. One stale feature makes the
        /// whole initiative stale.
        /// </summary>
        private static ChildrenStatistics Sum(int initiativeId, List<ChildrenStatistics> features)
        {
            return new ChildrenStatistics
            {
                Id = initiativeId,
                IsStale = features.Any(x => x.IsStale),
                NumberOfChildren = features.Sum(x => x.NumberOfChildren),
                NumberOfOpenBugs = features.Sum(x => x.NumberOfOpenBugs),
                NumberUnestimated = features.Sum(x => x.NumberUnestimated),
                NumberWithEffort = features.Sum(x => x.NumberWithEffort),
                TotalEffort = features.Sum(x => x.TotalEffort),
                NumberWithEffortCompleted = features.Sum(x => x.NumberWithEffortCompleted),
                TotalEffortCompleted = features.Sum(x => x.TotalEffortCompleted),
                NumberWithValue = features.Sum(x => x.NumberWithValue),
                TotalValue = features.Sum(x => x.TotalValue),
                NumberWithValueCompleted = features.Sum(x => x.NumberWithValueCompleted),
                TotalValueCompleted = features.Sum(x => x.TotalValueCompleted),
                TotalOptionalEffort = features.Sum(x => x.TotalOptionalEffort),
                TotalOptionalCompletedEffort = features.Sum(x => x.TotalOptionalCompletedEffort),
                TotalImportantEffort = features.Sum(x => x.TotalImportantEffort),
                TotalImportantCompletedEffort = features.Sum(x => x.TotalImportantCompletedEffort),
                TotalMandatoryEffort = features.Sum(x => x.TotalMandatoryEffort),
                TotalMandatoryCompletedEffort = features.Sum(x => x.TotalMandatoryCompletedEffort)
            };
        }
    }
}
