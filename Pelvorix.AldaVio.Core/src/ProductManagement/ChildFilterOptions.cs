namespace Pelvorix.AldaVio.Core.ProductManagement
{
    /// <summary>
    /// The user's filter on a feature's children; names are lower case as the client reads them.
    /// </summary>
    public class ChildFilterOptions
    {
        public string area { get; set; }
        public string iteration { get; set; }
        public bool hideDone { get; set; }
    }
}
