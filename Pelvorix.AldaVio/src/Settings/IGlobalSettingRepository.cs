namespace Pelvorix.AldaVio.Settings
{
    /// <summary>
    /// Repository of global setting files for users management.
    /// </summary>
    public interface IGlobalSettingRepository
    {
        /// <summary>
        /// Tells whether the global settings allow moving items while a filter is active.
        /// </summary>
        bool CanMoveFilteredItems();

        /// <summary>
        /// Reads the global settings for the project and returns true if they are enabled.
        /// </summary>
        /// <param name="projectId">
        /// The current project id provided by <see cref="Microsoft.TeamFoundation.WorkItemTracking.Client.Project.Id"/>
        /// </param>
        /// <param name="collectionName">
        ///  The current collection name.
        /// </param>
        /// <returns>
        /// Returns true if the project is activated.
        /// </returns>
        bool IsProjectActivated(int projectId, string collectionName);

        /// <summary>
        /// Reads the global settings for the project and returns true if they are enabled.
        /// and returns the value in an out param global project setting.
        /// </summary>
        /// <param name="projectId">
        /// The current project id provided by <see cref="Microsoft.TeamFoundation.WorkItemTracking.Client.Project.Id"/>
        /// </param>
        /// <param name="collectionName">
        ///  The current collection name.
        /// </param>
        /// <param name="globalProjectSetting">The global project setting.</param>
        /// <returns>
        /// Returns true if the project is activated.
        /// </returns>
        bool IsProjectActivated(int projectId, string collectionName, out GlobalProjectSetting globalProjectSetting);

        /// <summary>
        /// Reads the global settings for the project y return the MaximumTeamMembers
        /// </summary>
        /// <param name="projectId">
        /// The current project id provided by <see cref="Microsoft.TeamFoundation.WorkItemTracking.Client.Project.Id"/>
        /// </param>
        /// <param name="collectionName">
        ///  The current collection name.
        /// </param>
        /// <returns>
        /// Returns the MaximumTeamMembers
        /// </returns>
        int GetMaximumTeamMembers(int projectId, string collectionName);
    }
}
