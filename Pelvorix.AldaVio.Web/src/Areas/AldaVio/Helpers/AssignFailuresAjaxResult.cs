namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Helpers
{
    /// <summary>
    /// The items that could not be assigned.
    /// </summary>
    public class AssignFailuresAjaxResult<T> : AjaxResult<T>
    {
        public AssignFailuresAjaxResult(T data) : base(data)
        {
        }
    }
}
