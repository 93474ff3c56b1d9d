namespace Pelvorix.AldaVio.Settings
{
    /// <summary>
    /// Service that provides access to website related configuration property.
    /// </summary>
    public interface ISettingsService
    {
        /// <summary>
        /// Get the value of a property given its name.
        /// </summary>
        string Read(string propertyName, Moniker moniker);

        /// <summary>
        /// Set a property with a new value.
        /// </summary>
        void Write(string propertyName, string propertyValue, Moniker moniker);

        /// <summary>
        /// Reload from setting file all values.
        /// </summary>
        void Refresh();
    }
}
