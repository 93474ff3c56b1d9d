/*
 * Returns the feature work item type as a string.
 */
namespace Pelvorix.AldaVio.Domain.Services.ProductManagement
{
    public interface IProductManagementConfigurationService
    {
        string GetFeatureType();
    }
}
