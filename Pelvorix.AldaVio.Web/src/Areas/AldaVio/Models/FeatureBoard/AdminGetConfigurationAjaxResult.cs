using Pelvorix.AldaVio.Web.Areas.AldaVio.Helpers;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.FeatureBoard
{
    /// <summary>
    /// The feature board is fully configured.
    /// </summary>
    public class AdminGetConfigurationAjaxResult<T> : AjaxResult<T>
    {
        public AdminGetConfigurationAjaxResult(T data) : base(data)
        {
        }
    }
}
