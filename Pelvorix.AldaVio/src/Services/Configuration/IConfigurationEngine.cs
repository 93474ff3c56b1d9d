using System.Collections.Generic;
using Pelvorix.AldaVio.Models;
using Pelvorix.AldaVio.Projects;
using Pelvorix.AldaVio.Services.Configuration.ColumnsItems;
using Pelvorix.AldaVio.Services.Configuration.FeaturesItems;
using Pelvorix.AldaVio.Services.Configuration.Types;

namespace Pelvorix.AldaVio.Services.Configuration
{
    /// <summary>
    /// Answers process configuration questions for one project, such as states, columns, sprints,
    /// colors and descriptions.
    /// </summary>
    public interface IConfigurationEngine
    {
        /// <summary>
        /// Returns the state that counts as approved for the given backlog item type.
        /// </summary>
        string GetApprovalStateByType(BacklogItemType backlogItemType);

        /// <summary>
        /// Tells whether the configuration allows the backlog item to be deleted.
        /// </summary>
        bool CanBeDeleted(IBacklogItem backlogItem);

        /// <summary>
        /// State used to hide work items. Queries exclude items in this state, so changing it
        /// changes which items the user can see.
        /// </summary>
        string CloakedState { get; }

        /// <summary>
        /// Returns the column configured for the given column type.
        /// </summary>
        Column GetColumn(string columnType);

        /// <summary>
        /// Take the allowed states from the actual state of this backlog item.
        /// </summary>
        /// <param name="backlogItem">
        /// Take a source backlog item.
        /// </param>
        /// <returns>
        /// All state to jump in.
        /// </returns>
        Dictionary<string, List<State>> GetAllowedStates(IBacklogItem backlogItem);

        /// <summary>
        /// Returns the sprint configuration matching the given backlog.
        /// </summary>
        Sprint FindSprintFor(Backlog backlog);

        /// <summary>
        /// Tells whether the sprint burndown is turned on in the configuration.
        /// </summary>
        bool IsSprintBurndownEnabled();

        /// <summary>
        /// Returns the work item types counted in a sprint.
        /// </summary>
        List<string> GetSprintWorkItemTypes();

        /// <summary>
        /// Returns the system name of the field that holds effort.
        /// </summary>
        string GetEffortField();

        /// <summary>
        /// Gets the color string that should be used in the UI to represent a given WI type.
        /// </summary>
        /// <returns>
        /// TFS table color as html hexa string prefixed with #
        /// </returns>
        string GetColorFor(BacklogItemType backlogItemType);

        /// <summary>
        /// Retrieve a string containing a visual content to be used in the UI as IConfigurationService 
        /// </summary>
        string GetDescription(IBacklogItem backlogItem);

        /// <summary>
        /// Returns the description of the item in encoded form.
        /// </summary>
        string GetEncodedDescription(IBacklogItem backlogItem);

        /// <summary>
        /// Returns the visible type configuration that matches the given backlog item type.
        /// </summary>
        VisibleWorkItemType GetVisibleWorkItemType(BacklogItemType backlogItemType);
    }
}
