/*
 * Deserializes a widget configuration from JSON and fills in readable names from the stored ids.
 * The project name is added when a project GUID is present, and the iteration and area paths when
 * their ids are also set.
 */
using Pelvorix.AldaVio.Core.Common;
using Pelvorix.AldaVio.Core.Tfs;
using Pelvorix.AldaVio.Core.Widget;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget
{
    public class WidgetConfigurationReader
    {
        private readonly IProjectDao projectDao;

        public WidgetConfigurationReader(IProjectDao projectDao)
        {
            this.projectDao = projectDao;
        }

        public T Read<T>(string configurationJson) where T : WidgetConfiguration
        {
            T configuration = JsonHelper.Deserialize<T>(configurationJson);

            // With no project GUID the ids cannot be looked up, so the configuration is returned
            // exactly as deserialized.
            if (configuration.ProjectGuid == null)
                return configuration;

            // Guid.Parse throws when the stored value is not a valid GUID.
            var projectGuid = System.Guid.Parse(configuration.ProjectGuid);
            Project project = projectDao.GetProject(projectGuid);
            configuration.Project = project.Name;

            if (configuration.IterationId != null)
            {
                // The id is converted with Convert.ToInt32 before the lookup. The same happens for
                // the area below.
                Iteration iteration = projectDao.GetIteration(projectGuid, System.Convert.ToInt32(configuration.IterationId));
                configuration.Iteration = iteration.Path;    
            }
            

            if (configuration.AreaId != null)
            {
                Area area = projectDao.GetArea(projectGuid, System.Convert.ToInt32(configuration.AreaId));
                configuration.Area = area.Path;    
            }
            
            return configuration;
        }

    }
}
