/*
 * Loads work item tracking projects through the DAO and turns each into a configured IProject.
 * Every lookup, whether by id, name or GUID, hands a fetch delegate to Configure, which runs it,
 * applies the configuration service and attaches the team field settings. Overloads without a team
 * fall back to the application context's active team. Lookups by URI filter the DAO's full project
 * list, then fetch each match again by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Exceptions;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Domain.Services.Team;

namespace Pelvorix.AldaVio.Domain.Repositories
{
  public class ProjectRepository : IProjectRepository
  {
    private readonly IProjectDao projectDao;
    private readonly IConfigurationService configurationService;
    private readonly IApplicationContext applicationContext;
    private readonly ITeamFieldService teamFieldService;

    public ProjectRepository(IProjectDao projectDao, IConfigurationService configurationService, IApplicationContext applicationContext, ITeamFieldService teamFieldService)
    {
      this.projectDao = projectDao;
      this.configurationService = configurationService;
      this.applicationContext = applicationContext;
      this.teamFieldService = teamFieldService;
    }

    /// <summary>
    /// Any failure, including while applying the configuration, is rethrown as AldaVioException
    /// with the project and the original as inner exception.
    /// </summary>
    public IProject GetProject(int projectId)
    {
      // The id, as text, is the key that names the project in the error message.
      return Configure(() => this.projectDao.GetProject(projectId), projectId.ToString(), ActiveTeam);
    }

    public IProject GetProject(string name)
    {
      return GetProject(name, ActiveTeam);
    }

    public IProject GetProject(string name, string teamId)
    {
      return Configure(() => this.projectDao.GetProject(name), name, teamId);
    }

    public IProject GetProject(Guid projectGuid)
    {
      return GetProject(projectGuid, ActiveTeam);
    }

    public IProject GetProject(Guid projectGuid, string teamId)
    {
      return Configure(() => this.projectDao.GetProject(projectGuid), projectGuid.ToString(), teamId);
    }

    /// <summary>
    /// The projects whose URIs are listed, in the order the collection holds them.
    /// </summary>
    public List<IProject> GetProjects(IEnumerable<string> projectUris)
    {
      // Materialised once so each Contains check scans a list rather than enumerating the caller's
      // sequence again. Each match costs a second DAO fetch through GetProject(int).
      var uris = projectUris.ToList();
      return this.projectDao.GetProjects()
        .Where(p => uris.Contains(p.Uri.ToString()))
        .Select(p => GetProject(p.Id))
        .ToList();
    }

    /// <summary>
    /// The active team only counts for the current project; other projects use their default team.
    /// </summary>
    private string ActiveTeam
    {
      get { return this.applicationContext.Project.ActiveTeam; }
    }

    /// <summary>
    /// Taking the fetch as a delegate runs it inside the try, so a DAO failure is wrapped like any
    /// other.
    /// </summary>
    private IProject Configure(Func<Microsoft.TeamFoundation.WorkItemTracking.Client.Project> getTfsProject, string projectKey, string teamId)
    {
      try
      {
        var tfsProject = getTfsProject();
        var currentProject = this.applicationContext.Project.CurrentProject;
        // With no current project the team id is kept. If the current project has id 5 and this
        // one has id 7, the team becomes null.
        if (currentProject != null && currentProject.Id != tfsProject.Id)
          teamId = null;
        var project = this.configurationService.ConfigureProject(tfsProject, teamId);
        // This needs the project returned by ConfigureProject, so it must come second.
        project.TeamFieldConfiguration = this.teamFieldService.GetTeamFields(project, teamId);
        return project;
      }
      catch (System.Exception e)
      {
        throw new AldaVioException("An error occurred while retrieving project " + projectKey, e);
      }
    }
  }  
}
