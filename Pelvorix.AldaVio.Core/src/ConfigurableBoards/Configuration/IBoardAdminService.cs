namespace Pelvorix.AldaVio.Core.ConfigurableBoards.Configuration
{
    using Pelvorix.AldaVio.Core.Configuration;

    public interface IBoardAdminService
    {
        /// <summary>
        /// Reports the first missing setup step; the enum values below list the possible outcomes.
        /// </summary>
        BoardAdminConfigurationStatus IsConfigured(ProjectConfiguration projectConfiguration, IConfigurableBoard board);
        void CreateBoardColumnMappingField(ProjectConfiguration projectConfiguration);
    }

    /// <summary>
    /// IsConfigured is zero, so a default value of this enum reads as fully configured.
    /// </summary>
    public enum BoardAdminConfigurationStatus
    {
        IsConfigured = 0,
        ProductManagementNotConfigured = 1,
        BoardColumnMappingFieldNotConfigured = 2,
        BoardNotConfigured = 3,

        /// <summary>
        /// The names the web layer uses: fully configured, not configured for moving cards (the
        /// column mapping field is missing), and a stored board that needs to be updated.
        /// </summary>
        FullyConfigured = IsConfigured,
        NotConfigured = BoardColumnMappingFieldNotConfigured,
        ConfigurationNeedsUpdating = BoardNotConfigured
    }
}
