namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Helpers
{
    /// <summary>
    /// The rows of a table.
    /// </summary>
    public class DataTableResult<T> : AjaxResult<T>
    {
        public DataTableResult(T data) : base(data)
        {
        }
    }
}
