namespace Pelvorix.AldaVio.Core.ProductManagement.Configuration
{
    /// <summary>
    /// One work item type offered on the admin page; a type that cannot be selected carries the
    /// reason shown for it.
    /// </summary>
    public class SelectableWorkItemType
    {
        public string Name { get; set; }
        public bool IsSelectable { get; set; }
        public string UnSelectableReason { get; set; }
        public bool IsSelected { get; set; }
    }
}
