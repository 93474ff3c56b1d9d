namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Helpers
{
    /// <summary>
    /// The request was carried out; there is no data.
    /// </summary>
    public class SupportedAjaxResult : SupportedAjaxResult<object>
    {
        public SupportedAjaxResult() : base(null)
        {
        }
    }

    /// <summary>
    /// The request was carried out; the data goes with it.
    /// </summary>
    public class SupportedAjaxResult<T> : AjaxResult<T>
    {
        public SupportedAjaxResult(T data) : base(data)
        {
        }
    }
}
