/*
 * Reads the feature work item type name from the server registry service, reaching it through the
 * request context held by the injected application context.
 */
using Microsoft.TeamFoundation.Framework.Server;

using Pelvorix.AldaVio.Domain.Models.Context;

namespace Pelvorix.AldaVio.Domain.Services.ProductManagement
{
    public class ProductManagementConfigurationService : IProductManagementConfigurationService
    {
        private readonly IApplicationContext applicationContext;

        private const string FeatureWorkItemTypeRegistryKey = "/aldavio/productmanagement/workitemtype";

        public ProductManagementConfigurationService(IApplicationContext applicationContext)
        {
            this.applicationContext = applicationContext;
        }

        public string GetFeatureType()
        {
            var tfsRequestContext = this.applicationContext.TfsWebContext.TfsRequestContext;

            var vssRegistryService = tfsRequestContext.GetService<IVssRegistryService>();

            // The current project's Guid is passed together with the fixed key, and whatever
            // GetValue returns is handed back to the caller unchanged.
            return vssRegistryService.GetValue(
                tfsRequestContext,
                this.applicationContext.TfsWebContext.CurrentProjectGuid,
                FeatureWorkItemTypeRegistryKey);
        }
    }
}
