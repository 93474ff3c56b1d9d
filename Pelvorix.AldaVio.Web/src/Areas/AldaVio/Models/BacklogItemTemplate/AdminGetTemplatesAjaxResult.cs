using Pelvorix.AldaVio.Web.Areas.AldaVio.Helpers;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.BacklogItemTemplate
{
    /// <summary>
    /// The project's product backlog templates, for the admin page.
    /// </summary>
    public class AdminGetTemplatesAjaxResult<T> : AjaxResult<T>
    {
        public AdminGetTemplatesAjaxResult(T data) : base(data)
        {
        }
    }
}
