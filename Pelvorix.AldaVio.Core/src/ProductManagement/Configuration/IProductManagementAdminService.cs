/*
 * Answers whether product management is configured and which statistics to show, and reads and
 * saves its general and project configuration.
 */
namespace Pelvorix.AldaVio.Core.ProductManagement.Configuration
{
    using System;

    public interface IProductManagementAdminService
    {
        /// <summary>
        /// Checks across all projects rather than one.
        /// </summary>
        bool AnyProjectConfigured();
        bool IsConfigured(Guid projectGuid);
        bool IsConfigured(string projectName);
        bool IsThreeLevelConfiguration(Guid projectGuid);

        bool ShowStatisticsOnTopLevel(Guid projectGuid);
        bool ShowOverallStatisticsOnTopLevel(Guid projectGuid);
        bool ShowEffortStatistics(Guid projectGuid);
        bool ShowBusinessValueStatistics(Guid projectGuid);


        ProductManagementAdminModel GetProductManagementAdminModel(string projectName);
        ProductManagementGeneralConfiguration GetGeneralConfiguration(string projectName);
        ProductManagementConfiguration GetProductManagementConfiguration(string project);

        /// <summary>
        /// Both save calls report their outcome as a SaveResult instead of returning nothing.
        /// </summary>
        SaveResult SaveProjectConfiguration(string projectName, ProductManagementConfiguration productManagementConfiguration);
        SaveResult SaveGeneralConfiguration(string project, ProductManagementGeneralConfiguration generalConfiguration);
    }
}
