namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Helpers
{
    /// <summary>
    /// An answer to the page scripts: the data, and the kind of answer by its class name, so
    /// answers that carry the same data stay apart.
    /// </summary>
    public class AjaxResult<T>
    {
        public AjaxResult(T data)
        {
            Type = GetType().Name.Split('`')[0];
            Data = data;
        }

        public string Type { get; }

        public T Data { get; }
    }
}
