namespace Pelvorix.AldaVio.Core.ProductManagement
{
    /// <summary>
    /// The user's filter on the initiative list; names are lower case as the client reads them.
    /// </summary>
    public class InitiativeFilterOptions
    {
        public string area { get; set; }
        public string iteration { get; set; }
        public bool hideItemsWithoutDates { get; set; }
        public string[] visibleStates { get; set; }
    }
}
