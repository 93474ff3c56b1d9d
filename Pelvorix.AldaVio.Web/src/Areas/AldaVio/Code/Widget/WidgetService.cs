/*
 * Stores and loads widget configurations as JSON, keyed by the widget id and a scope derived from
 * the dashboard name. Derived classes supply the default-building and adjustment steps.
 * GetConfiguration either builds defaults or deserializes stored JSON, then adjusts the result and
 * saves it back, so every read also writes.
 */
using Pelvorix.AldaVio.Core.Common;
using Pelvorix.AldaVio.Core.Widget;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Models.Context;
using System;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget
{
    public abstract class WidgetService<T> where T : WidgetConfiguration
    {
        protected readonly IProjectDao ProjectDao;
        protected readonly IWidgetConfigurationStore WidgetConfigurationStore;
        /// <summary>
        /// Copied into WidgetType only on a configuration's first save, while its ProjectGuid is
        /// still blank.
        /// </summary>
        protected string WidgetTypeName;


        protected WidgetService(IProjectDao projectDao, IWidgetConfigurationStore widgetConfigurationStore)
        {
            ProjectDao = projectDao;
            WidgetConfigurationStore = widgetConfigurationStore;
        }


        public void SaveConfiguration(string widgetId, string dashboardName, T widgetConfiguration)
        {
            // The GUID is looked up from the project name only when none is stored, so later saves
            // keep the stored GUID even if Project changes.
            if (string.IsNullOrWhiteSpace(widgetConfiguration.ProjectGuid))
            {
                var project = ProjectDao.GetProject(widgetConfiguration.Project);
                widgetConfiguration.ProjectGuid = project.Guid.ToString();
                widgetConfiguration.WidgetType = WidgetTypeName;
            }

            string serializedConfig = JsonHelper.Serialize(widgetConfiguration);
            WidgetConfigurationStore.Save(ScopeHelper.GetScope(dashboardName), widgetId, serializedConfig);
        }

        public T GetConfiguration(string widgetId, string dashboardName, IApplicationContext applicationContext)
        {
            T configuration;

            // Read the stored configuration.
            var serializedConfiguration = WidgetConfigurationStore.Read(ScopeHelper.GetScope(dashboardName),
                widgetId);

            // A blank or whitespace-only entry counts as never saved, so defaults are built.
            if (string.IsNullOrWhiteSpace(serializedConfiguration))
            {
                configuration = BuildConfigurationFromSettings(widgetId, dashboardName, applicationContext);
                configuration = AdjustConfiguration(configuration);
                SaveConfiguration(widgetId, dashboardName, configuration);
            }
            else
            {
                configuration = JsonHelper.Deserialize<T>(serializedConfiguration);
                // The display name is refreshed from the stored GUID; Guid.Parse throws if that
                // value is not a valid GUID.
                configuration.Project = ProjectDao.GetProject(Guid.Parse(configuration.ProjectGuid)).Name;
                configuration = AdjustConfiguration(configuration);
                SaveConfiguration(widgetId, dashboardName, configuration);
            }

            return configuration;
        }

        protected abstract T BuildConfigurationFromSettings(string widgetId, string dashboardName, IApplicationContext applicationContext);
        public abstract T AdjustConfiguration(T widgetConfiguration);

    }
}
