/*
 * Migrates two parts of a project's product management configuration, each identified by the
 * project Guid.
 */
namespace Pelvorix.AldaVio.Core.Configuration
{
    using System;

    public interface IConfigurationMigrationService
    {
        void MigrateProductManagementFeatureChildWorkItemTypesConfiguration(Guid projectGuid);
        void MigrateProductManagementFeatureDatesConfiguration(Guid projectGuid);
    }
}
