namespace Pelvorix.AldaVio.Settings
{
    /// <summary>
    /// Repository of settings files for users management.
    /// </summary>
    public interface ISettingRepository
    {
        /// <summary>
        /// Writes the settings for this user in his settings file.
        /// </summary>
        /// <exception cref="System.IO.FileNotFoundException">
        /// When no project is given.
        /// </exception>
        void WriteUserSettings(UserSettings userSettings, Moniker moniker);

        /// <summary>
        /// Reads the settings for this user from his settings file.
        /// </summary>
        /// <exception cref="System.IO.FileNotFoundException">
        /// When no project is given.
        /// </exception>
        UserSettings ReadUserSettings(Moniker moniker);
    }
}
