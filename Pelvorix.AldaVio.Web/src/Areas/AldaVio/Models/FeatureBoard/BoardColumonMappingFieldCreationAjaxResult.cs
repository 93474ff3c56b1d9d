using Pelvorix.AldaVio.Web.Areas.AldaVio.Helpers;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.FeatureBoard
{
    /// <summary>
    /// The board column mapping field was created.
    /// </summary>
    public class BoardColumonMappingFieldCreationAjaxResult<T> : AjaxResult<T>
    {
        public BoardColumonMappingFieldCreationAjaxResult(T data) : base(data)
        {
        }
    }
}
