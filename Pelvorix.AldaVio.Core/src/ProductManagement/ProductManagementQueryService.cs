/*
 * Reads features, initiatives and their child work items through query services and maps each
 * returned item into a domain object. Most public methods follow the same sequence: look up the
 * project by its configured name, get the team restrictions for that project, build a query
 * through QueryBuilder or GeneralQueryBuilder, run it, and map each result with TypeMapper through
 * TrySelect. GetRoadMapInitiatives combines initiatives, their linked child features, the features
 * with no initiative, and the initiative-to-feature links into one roadmap entry per initiative.
 * GetWorkItem and GetFeatureChildren instead build an IterationProvider from the project's Guid,
 * so the mapped items carry iteration start and end dates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.Server;
using Pelvorix.AldaVio.Core.Common;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.Tfs;
using Pelvorix.AldaVio.Core.Tfs.Adapter;
using Pelvorix.AldaVio.Domain.Properties;

namespace Pelvorix.AldaVio.Core.ProductManagement
{
    public class ProductManagementQueryService
    {
        /// <summary>
        /// Injected collaborators, set once in the constructor and shared by every query method.
        /// </summary>
        private readonly IWorkItemQueryService _queryService;
        private readonly IWorkItemLinkQueryService _linkQueryService;
        private readonly IIterationDao _iterationDao;
        private readonly IProjectDao _projectDao;

        public ProductManagementQueryService(
            IWorkItemQueryService queryService, IIterationDao iterationDao, IProjectDao projectDao,
            IWorkItemLinkQueryService linkQueryService)
        {
            this._queryService = queryService;
            this._iterationDao = iterationDao;
            this._projectDao = projectDao;
            this._linkQueryService = linkQueryService;
        }

        /// <summary>
        /// Picks the source of features. With an initiativeId it returns that initiative's
        /// children. Without one, if the configuration names no initiative type it returns every
        /// feature, and otherwise it returns only the features that have no parent initiative.
        /// </summary>
        public IEnumerable<Feature> GetFeatures(ProjectConfiguration projectConfig, Guid teamId, int? initiativeId)
        {
            if (initiativeId.HasValue)
            {

                return GetChildFeatures(initiativeId.Value, projectConfig, teamId);
            }

            if (string.IsNullOrEmpty(projectConfig.InitiativeWorkItemType))
            {
                return GetAllFeatures(projectConfig, teamId);
            }

            return GetOrphanedFeatures(projectConfig, teamId);
        }

        /// <summary>
        /// Wraps the single id in an array and delegates to the array overload, so both overloads
        /// build the same query.
        /// </summary>
        public IEnumerable<Feature> GetChildFeatures(int parentInitiativeId, ProjectConfiguration projectConfig, Guid? teamId)
        {
            return GetChildFeatures(new[] { parentInitiativeId }, projectConfig, teamId);
        }
        public IEnumerable<Feature> GetChildFeatures(int[] parentInitiativeIds, ProjectConfiguration projectConfig, Guid? teamId)
        {
            var project = _projectDao.GetProject(projectConfig.ProjectName);
            // Restrictions are resolved with the Name of the project record returned above, not
            // with the configured project name.
            var teamRestrictions = _projectDao.GetTeamRestrictions(project.Name,teamId);
            var query = QueryBuilder.BuildFeatureQuery(parentInitiativeIds, projectConfig, teamRestrictions);
            return _queryService.GetWorkItems(query).TrySelect(x => TypeMapper.ToFeature(x, projectConfig));
        }

        public IEnumerable<Initiative> GetInitiatives(ProjectConfiguration projectConfig, Guid? teamId = null)
        {
            var project = _projectDao.GetProject(projectConfig.ProjectName);
            var teamRestrictions = _projectDao.GetTeamRestrictions(project.Name, teamId);
            var query = QueryBuilder.BuildInitiativeQuery(projectConfig,teamRestrictions);
            return _queryService.GetWorkItems(query).TrySelect(x => TypeMapper.ToInitiative(x, projectConfig));
        }

        /// <summary>
        /// Builds the same query as GetChildFeatures but asks the link service for the link records
        /// instead of the work items. Because of this, the links and the child features describe
        /// the same set of items.
        /// </summary>
        private IEnumerable<IWorkItemLink> GetInitiativeToFeatureLinks(int[] parentInitiativeIds,ProjectConfiguration projectConfig, Guid? teamId)
        {
            var project = _projectDao.GetProject(projectConfig.ProjectName);
            var teamRestrictions = _projectDao.GetTeamRestrictions(project.Name, teamId);
            var query = QueryBuilder.BuildFeatureQuery(parentInitiativeIds, projectConfig, teamRestrictions);
            return _linkQueryService.GetLinks(query);
        }
        public IEnumerable<InitiativeRoadMap> GetRoadMapInitiatives(ProjectConfiguration projectConfig, Guid teamId)
        {
            var initiatives = GetInitiatives(projectConfig, teamId).ToList();
            // A synthetic initiative with Id -1 stands for features that have no parent. Its title
            // is the feature type name, then the plural-ending resource, a space and the
            // unclassified-features resource.
            initiatives.Add(new Initiative() { 
                    Id = -1, 
                    Title = projectConfig.FeatureWorkItemType + Resources.BackToAllPluralEnding + " " + Resources.UnclassifiedFeatures
                });
            // Each of these three results is materialized once, so the per-initiative projections
            // below reuse them and do not query the services again.
            var childFeatures = GetChildFeatures(initiatives.Select(x => x.Id).ToArray(), projectConfig, teamId).ToArray();
            var orphanFeatures = GetOrphanedFeatures(projectConfig, teamId).ToArray();
            // This result is used below as a lookup from an initiative id to the ids of its linked
            // features. An initiative with no links falls back to an empty list.
            var links = GetInitiativeToFeatureLinks(initiatives.Select(x => x.Id).ToArray(), projectConfig, teamId).ToSourceTargetDictionary();

            var roadMaps = initiatives
                .Select(initiative=> new {
                    initiative,
                    featureIds = links.Get(initiative.Id, new List<int>()) 
                })
                .Select(a => new
                {
                    a.initiative,
                    features = a.initiative.Id == (-1) ?
                            orphanFeatures.ToList() :
                            childFeatures.Where(x => a.featureIds.Contains(x.Id)).OrderBy(x => x.BacklogPriority).ToList()
                })
                .Select(a => new InitiativeRoadMap
                {
                    Type = a.initiative.Type,
                    Id = a.initiative.Id,
                    Title = a.initiative.Title,
                    AreaPath = a.initiative.AreaPath,
                    BacklogPriority = a.initiative.BacklogPriority,
                    IterationPath = a.initiative.IterationPath,
                    State = a.initiative.State,
                    StartDate = a.features.Min(x => x.StartDate),
                    EndDate = a.features.Max(x => x.EndDate),
                    TargetDate = a.initiative.TargetDate,
                    Features = a.features
                });

            // The result is a deferred LINQ projection, so each enumeration redoes the projection
            // work over the materialized data above.
            return roadMaps;
        }

        /// <summary>
        /// Fetches one item by id and maps it with iteration dates. FirstOrDefault yields the
        /// default value when nothing is mapped.
        /// </summary>
        public FeatureWork GetWorkItem(string projectName, int workItemId, ProjectConfiguration config)
        {
            var project = _projectDao.GetProject(projectName);
            // new Guid parses project.Guid as a string and throws FormatException if the text is
            // not in a Guid format.
            var iterations = new IterationProvider(new Guid(project.Guid), this._iterationDao);
            IEnumerable<int> ids = new[] {workItemId};
            var result = _queryService.GetWorkItems(ids).TrySelect(x => TypeMapper.ToFeatureWork(x, config, iterations));

            return result.FirstOrDefault();
        }

        /// <summary>
        /// Unlike the feature queries, this method applies no team restrictions. The children are
        /// limited only by the query built for featureId.
        /// </summary>
        public IEnumerable<FeatureWork> GetFeatureChildren(int featureId, ProjectConfiguration config)
        {
            var project = _projectDao.GetProject(config.ProjectName);
            var query = QueryBuilder.BuildFeatureChildrenQuery(featureId, config);
            var iterations = new IterationProvider(new Guid(project.Guid), this._iterationDao);
            return _queryService.GetWorkItems(query).TrySelect(x => TypeMapper.ToFeatureWork(x, config, iterations));
        }

        public IEnumerable<Feature> GetAllFeatures(ProjectConfiguration projectConfig,Guid? teamId = null)
        {
            var project = _projectDao.GetProject(projectConfig.ProjectName);
            var teamRestrictions = _projectDao.GetTeamRestrictions(project.Name, teamId);
            // The query is restricted to the single configured feature type. Unlike
            // GetOrphanedFeatures, the results are not sorted here.
            var query = GeneralQueryBuilder.BuildAllWorkItemQuery(projectConfig, teamRestrictions, new[] { projectConfig.FeatureWorkItemType });
            return _queryService.GetWorkItems(query).TrySelect(x => TypeMapper.ToFeature(x, projectConfig));
            
        }

        public IEnumerable<Feature> GetOrphanedFeatures(ProjectConfiguration projectConfig, Guid? teamId)
        {
            var project = _projectDao.GetProject(projectConfig.ProjectName);
            var restrictions = _projectDao.GetTeamRestrictions(project.Name, teamId);
            var query = QueryBuilder.BuildOrphanedFeatureQuery(projectConfig, restrictions);
            var data = _queryService.GetWorkItems(query).TrySelect(x => TypeMapper.ToFeature(x, projectConfig));
            // The results are sorted ascending by priority. When no ranking field is configured,
            // every priority is 0 from TypeMapper, and because OrderBy is a stable sort the
            // query's own order is kept.
            return data.OrderBy(x => x.BacklogPriority);
        }
    }
}
