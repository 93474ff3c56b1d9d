namespace Pelvorix.AldaVio.Core.ProductManagement.Configuration
{
    /// <summary>
    /// The reference names of the fields that hold a feature's start and end dates.
    /// </summary>
    public class ProductManagementGeneralConfiguration
    {
        public string FeatureStartDateField { get; set; }
        public string FeatureEndDateField { get; set; }
    }
}
