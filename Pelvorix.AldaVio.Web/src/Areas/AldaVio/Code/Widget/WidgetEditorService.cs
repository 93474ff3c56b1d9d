/*
 * Builds the select lists that widget editors show: projects, teams, iterations, areas and work
 * item types, with the current choice marked Selected. FillBaseViewModel is the main path. It
 * picks a project, fills in any missing iteration or area id, copies the configuration onto the
 * model, and then builds the team, iteration and area lists from the resolved project and team. It
 * writes back into the configuration as well as the model, so the caller's config ends up holding
 * the resolved project, iteration, area and team. For iterations and areas, the team's own list is
 * used when a team id is given; otherwise the whole project's list is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Pelvorix.AldaVio.Core.Common;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.Tfs;
using Pelvorix.AldaVio.Core.Widget;
using Project = Pelvorix.AldaVio.Core.Tfs.Project;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget
{
	public class WidgetEditorService : IWidgetEditorService
	{
		private readonly IProjectConfigurationService _projectConfigurationService;
		private readonly IProjectDao _projectDao;
		private readonly IWorkItemDefinitionService _workItemDefinitionService;
		private readonly ITeamDao _teamDao;

		public WidgetEditorService(IProjectDao projectDao, IProjectConfigurationService projectConfigurationService,
			IWorkItemDefinitionService workItemDefinitionService, ITeamDao teamDao)
		{
			_projectDao = projectDao;
			_projectConfigurationService = projectConfigurationService;
			_workItemDefinitionService = workItemDefinitionService;
			_teamDao = teamDao;
		}

		public IEnumerable<SelectListItem> GetProjects(string selectedProjectGuid)
		{
			var projects = _projectDao.GetAllProjects();
			return projects.Select(p => ProjectToSelectListItem(p, selectedProjectGuid));
		}

		public IEnumerable<SelectListItem> GetTeams(Guid projectGuid, string selectedTeamId)
		{
			var teams = _teamDao.GetAllTeams(projectGuid);
			return teams.Select(t => TeamToSelectListItem(t, selectedTeamId));
		}

		public void FillBaseViewModel(WidgetConfiguration config, WidgetEditorViewModel model)
		{
			// Passing the stored ProjectGuid marks the matching project as Selected, which
			// FindSelectedProject checks first.
			model.Projects = GetProjects(config.ProjectGuid).ToList();
			var selectedProject = FindSelectedProject(config, model);
			// The name and guid are both taken from the chosen item, so they stay consistent even
			// when the stored guid matched nothing and the project was found by name or by falling
			// back to the first one.
			config.Project = selectedProject.Text;
			config.ProjectGuid = selectedProject.Value;

			// Only a blank id is resolved. The stored path is looked up first. If there is no
			// path, or no iteration matches it, the project's first iteration is used. First
			// throws InvalidOperationException when the project has no iterations.
			if (string.IsNullOrWhiteSpace(config.IterationId))
			{
				Iteration iteration = null;
				if (config.Iteration != null)
				{
					iteration = _projectDao.GetIteration(Guid.Parse(config.ProjectGuid), config.Iteration);
				}
				if (iteration == null) iteration = _projectDao.GetAllIterations(Guid.Parse(config.ProjectGuid)).First();
				config.IterationId = iteration.Id.ToString();
				config.Iteration = iteration.Path;
			}

			// This resolves the area the same way as the iteration: stored path first, then the
			// project's first area. It throws the same way when the project has no areas.
			if (string.IsNullOrWhiteSpace(config.AreaId))
			{
				Area area = null;
				if (config.Area != null)
				{
					area = _projectDao.GetArea(Guid.Parse(config.ProjectGuid), config.Area);
				}
				if (area == null) area = _projectDao.GetAllAreas(Guid.Parse(config.ProjectGuid)).First();
				config.AreaId = area.Id.ToString();
				config.Area = area.Path;
			}

			model.ProjectGuid = config.ProjectGuid;
			model.TeamId = config.Team;
			model.AreaId = config.AreaId;
			model.IterationId = config.IterationId;
			model.Name = config.Name;
			model.IgnoreTeamClassification = config.IgnoreTeamClassification;
			// New editors start with a minimum size of one by one.
			model.WidgetSizeEditorViewModel = new WidgetSizeEditorViewModel { MinHeight = 1, MinWidth = 1 };

			if (config.Team == null && model.Teams.Any()) config.Team = model.Teams.First().Value;
			// The current team id is passed so that the matching team is marked Selected. When
			// Team is null, no team is marked.
			model.Teams = GetTeams(Guid.Parse(config.ProjectGuid), config.Team).ToList();

			// When no team is stored, the first team's Value, which is its id, is used. This makes
			// the iteration and area lists below come from that team instead of from the whole
			// project.
			if (config.Team == null && model.Teams.Any()) config.Team = model.Teams.First().Value;
			model.Iterations =
				GetIterations(Guid.Parse(config.ProjectGuid), config.Team, config.IgnoreTeamClassification, Convert.ToInt32(config.IterationId)).ToList();
			model.Areas =
				GetAreas(Guid.Parse(config.ProjectGuid), config.Team, config.IgnoreTeamClassification, Convert.ToInt32(config.AreaId)).ToList();
		}

		/// <summary>
		/// Looks for the project in this order: an item already flagged Selected, then one whose
		/// name equals config.Project, then the first project. First throws
		/// InvalidOperationException when there are no projects.
		/// </summary>
		private static SelectListItem FindSelectedProject(WidgetConfiguration config, WidgetEditorViewModel model)
		{
			var found = model.Projects.FirstOrDefault(p => p.Selected);
			if (found != null) return found;

			found = model.Projects.FirstOrDefault(p => p.Text == config.Project);
			if (found != null) return found;

			return model.Projects.First();
		}

		/// <summary>
		/// The work item types the team's configuration shows, those named in
		/// selectedWorkItemTypes marked selected.
		/// </summary>
		public IEnumerable<SelectListItem> GetWorkItemTypes(Guid projectGuid, string teamId, IEnumerable<string> selectedWorkItemTypes)
		{
			// The offered types are the keys of the team's card configuration dictionary.
			var workItemTypes = _projectConfigurationService.GetProjectCardConfigurations(projectGuid, teamId).Keys;
			return workItemTypes.Select(t => WorkItemTypeToSelectListItem(t, selectedWorkItemTypes));
		}

		private SelectListItem WorkItemTypeToSelectListItem(string workItemType, IEnumerable<string> selectedWorkItemTypes)
		{
			// Contains needs a non-null selectedWorkItemTypes. LINQ throws ArgumentNullException
			// on a null source.
			return new SelectListItem { Text = workItemType, Value = workItemType, Selected = selectedWorkItemTypes.Contains(workItemType) };
		}

		private SelectListItem ProjectToSelectListItem(Project project, string selectedProjectGuid)
		{
			return new SelectListItem { Text = project.Name, Value = project.Guid, Selected = (project.Guid == selectedProjectGuid) };
		}

		private static SelectListItem TeamToSelectListItem(Team team, string selectedTeamId)
		{
			// The match is an exact, case-sensitive string comparison between the team id's string
			// form and selectedTeamId.
			return new SelectListItem { Text = team.Name, Value = team.Id.ToString(), Selected = (team.Id.ToString() == selectedTeamId) };
		}

		public IEnumerable<SelectListItem> GetIterations(Guid projectGuid, string teamId, bool ignoreTeamClassification, int selectedIterationId)
		{
			List<Iteration> iterations;
			if (string.IsNullOrEmpty(teamId))
			{
				iterations = _projectDao.GetAllIterations(projectGuid).ToList();
			}
			else
			{
				// new Guid throws FormatException when teamId is not a guid string.
				iterations = _projectDao.GetTeamIterations(projectGuid, new Guid(teamId), ignoreTeamClassification).ToList();
			}
			// A selected id of 0 means nothing is chosen yet. With iteration ids 5 and 8, id 5
			// becomes selected. A nonzero id that is not in the list leaves every item unselected.
			if (iterations.Any() && selectedIterationId == 0) selectedIterationId = iterations.First().Id;
			return iterations.Select(i => ToSelectListItem(i, selectedIterationId));
		}

		public IEnumerable<SelectListItem> GetAreas(Guid projectGuid, string teamId, bool ignoreTeamClassification, int selectedAreaId)
		{
			List<Area> areas;
			if (string.IsNullOrEmpty(teamId))
			{
				areas = _projectDao.GetAllAreas(projectGuid).ToList();
			}
			else
			{
				areas = _projectDao.GetTeamAreas(projectGuid, new Guid(teamId), ignoreTeamClassification).ToList();
			}
			// Same rule as for iterations: an id of 0 selects the first area, and an unknown id
			// selects none.
			if (areas.Any() && selectedAreaId == 0) selectedAreaId = areas.First().Id;
			return areas.Select(a => ToSelectListItem(a, selectedAreaId));
		}

		/// <summary>
		/// Serves both iterations and areas, because both are used here as NamedPath.
		/// </summary>
		private static SelectListItem ToSelectListItem(NamedPath path, int selectedId)
		{
			return new SelectListItem { Text = path.Name, Value = path.Id.ToString(), Selected = path.Id == selectedId };
		}
	}
}
