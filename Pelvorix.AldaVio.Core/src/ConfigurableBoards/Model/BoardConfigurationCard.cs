namespace Pelvorix.AldaVio.Core.ConfigurableBoards.Model
{
    /// <summary>
    /// How the cards of one work item type look: the extra fields shown and the display options.
    /// </summary>
    public class BoardConfigurationCard
    {
        public BoardConfigurationCard()
        {
            Fields = new string[0];
            Options = new BoardConfigurationCardOptions();
        }

        public string CardType { get; set; }

        /// <summary>
        /// Reference names of the additional fields shown on the card.
        /// </summary>
        public string[] Fields { get; set; }

        public BoardConfigurationCardOptions Options { get; set; }
    }
}
