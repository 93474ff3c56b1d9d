namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Helpers
{
    public static class AjaxResultExtensions
    {
        /// <summary>
        /// Wraps the value in a new AjaxResult, so a call can read data.ToAjaxResult().
        /// </summary>
        public static AjaxResult<T> ToAjaxResult<T>(this T data)
        {
            return new AjaxResult<T>(data);
        }
    }
}
