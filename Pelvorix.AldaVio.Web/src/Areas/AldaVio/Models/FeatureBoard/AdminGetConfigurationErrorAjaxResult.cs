using Pelvorix.AldaVio.Web.Areas.AldaVio.Helpers;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.FeatureBoard
{
    /// <summary>
    /// The feature board configuration needs updating.
    /// </summary>
    public class AdminGetConfigurationErrorAjaxResult<T> : AjaxResult<T>
    {
        public AdminGetConfigurationErrorAjaxResult(T data) : base(data)
        {
        }
    }
}
