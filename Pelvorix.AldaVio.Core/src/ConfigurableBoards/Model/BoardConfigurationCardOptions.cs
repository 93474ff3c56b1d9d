namespace Pelvorix.AldaVio.Core.ConfigurableBoards.Model
{
    /// <summary>
    /// The display switches of a card, as offered in the card configuration.
    /// </summary>
    public class BoardConfigurationCardOptions
    {
        public bool ShowId { get; set; }
        public AssignedToFieldTypes AssignedTo { get; set; }
        public bool ShowStartDate { get; set; }
        public bool ShowEndDate { get; set; }
        public bool ShowTags { get; set; }
        public bool ShowStatsOnEffort { get; set; }
        public bool ShowStatsOnBusinessValue { get; set; }
    }
}
