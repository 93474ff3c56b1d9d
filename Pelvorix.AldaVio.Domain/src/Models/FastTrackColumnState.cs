namespace Pelvorix.AldaVio.Domain.Models
{
    /// <summary>
    /// The state that a custom board column gives to items of one work item type.
    /// </summary>
    public class FastTrackColumnState
    {
        public string WorkItemType { get; set; }

        public string SelectedState { get; set; }
    }
}
