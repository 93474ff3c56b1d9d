using Pelvorix.AldaVio.Daos;
using Pelvorix.AldaVio.Exceptions;
using Pelvorix.AldaVio.Models.Context;
using Pelvorix.AldaVio.Projects;
using Pelvorix.AldaVio.Services.Configuration;

namespace Pelvorix.AldaVio.Repositories
{
  public class ProjectRepository : IProjectRepository
  {
    private readonly IProjectDao projectDao;
    private readonly IConfigurationService configurationService;
    private readonly IApplicationContext applicationContext;

    public ProjectRepository(IProjectDao projectDao, IConfigurationService configurationService, IApplicationContext applicationContext)
    {
      this.projectDao = projectDao;
      this.configurationService = configurationService;
      this.applicationContext = applicationContext;
    }

    /// <summary>
    /// Any failure, including while applying the collection's configuration, is rethrown as
    /// AldaVioException with the project id and the original as inner exception.
    /// </summary>
    public IProject GetProjectById(int projectId)
    {
      try
      {
        var tfsProject = this.projectDao.GetProject(projectId);
        return this.configurationService.ConfigureProject(this.applicationContext.CurrentMoniker.CollectionName, tfsProject);
      }

      catch (System.Exception e)
      {
        throw new AldaVioException("An error occurred while retrieving project " + projectId, e);
      }
    }
  }  
}
