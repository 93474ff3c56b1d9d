namespace Pelvorix.AldaVio.Core.ConfigurableBoards.Model
{
    /// <summary>
    /// What the board editor needs: the configuration and the limits it is checked against.
    /// </summary>
    public class BoardConfigurationEditModel
    {
        public BoardConfiguration Configuration { get; set; }
        public BoardConfigurationValidationParameters ValidationParameters { get; set; }
    }
}
