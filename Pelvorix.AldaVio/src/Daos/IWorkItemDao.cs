using System.Collections;
using System.Collections.Generic;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Models.Context;
using Pelvorix.AldaVio.Projects;

namespace Pelvorix.AldaVio.Daos
{
    /// <summary>
    /// WorkItem DAO interface.
    /// </summary>
    public interface IWorkItemDao
    {
        /// <summary>
        /// Factory method their must be common for all sub classes.
        /// </summary>
        /// <param name="projectId"> Team project id.</param>
        /// <param name="workItemType"> Work item type.</param>
        /// <returns>
        /// Work item.
        /// </returns>
        WorkItem CreateWorkItem(int projectId, string workItemType);

        /// <summary>
        /// Retrieve a work item with its id.
        /// </summary>
        /// <param name="id">
        /// Work item id.
        /// </param>
        /// <returns>
        /// A work item.
        /// </returns>
        /// <exception cref="WorkItemNotFoundException">
        /// Occurs when work item from its id can not be retrieved.
        /// </exception>
        WorkItem GetWorkItem(int id);

        /// <summary>
        /// Dao implementation performing the base request.
        /// </summary>
        /// <param name="ids">Contains the work item ids that should be retrieved.</param>
        /// <returns>
        /// Work items collection containing the result.
        /// </returns>
        WorkItemCollection GetWorkItems(List<int> ids, IProject project);

        /// <summary>
        /// Save the given work item.
        /// </summary>
        void Save(WorkItem item);

        /// <summary>
        /// Saves all the workitems in the collection
        /// </summary>
        void SaveAll(WorkItemCollection workItems);

        /// <summary>
        /// Retrieve all work item of all type.
        /// </summary>
        /// <param name="workItemLinkInfos">The hierarchy of BacklogItems</param>
        /// <returns>
        /// The work item list.
        /// </returns>
        IList GetAllWorkItems(IProject project, int iterationId, int areaId, out WorkItemLinkInfo[] workItemLinkInfos);
        /// <summary>
        /// Retrieve all work item of all type that are not done as a cloaked state.
        /// </summary>
        /// <param name="workItemLinkInfos">The hierarchy of BacklogItems</param>
        /// <returns>
        /// The work item list.
        /// </returns>
        IList GetAllActiveWorkItems(IProject project, int iterationId, int areaId, out WorkItemLinkInfo[] workItemLinkInfos);

        /// <summary>
        /// Retrieve all work item with an effort.
        /// </summary>
        /// <returns>
        /// The work item list.
        /// </returns>
        WorkItemCollection GetEstimatedWorkItems(IProject project, Services.Configuration.IConfigurationEngine configurationEngine);

        /// <summary>
        /// Retrieve all work item under an iteration defined in the context.
        /// </summary>
        /// <param name="applicationContext">
        /// Take execution context.
        /// </param>
        /// <param name="workItemLinkInfos">
        /// The hierarchy of BacklogItems.
        /// </param>
        /// <returns>
        /// The work item list.
        /// </returns>
        IList GetWorkItemsUnderIteration(IProject project, IApplicationContext applicationContext, out WorkItemLinkInfo[] workItemLinkInfos);

        /// <summary>
        /// Retrieve all backlog items in a specific iteration.
        /// </summary>
        /// <param name="project">The team project.</param>
        /// <param name="iterationId">The iteration id.</param>
        /// <param name="workItemLinkInfos">The hierarchy of work items.</param>
        /// <returns>The work items collection.</returns>
        WorkItemCollection GetWorkItemsInIteration(IProject project, int iterationId, out WorkItemLinkInfo[] workItemLinkInfos);

        /// <summary>
        /// Retrieve all backlog items of type in an iteration.
        /// </summary>
        /// <param name="project">The team project.</param>
        /// <param name="iterationId">The iteration id.</param>
        /// <param name="backlogItemTypes">The backlog items types.</param>
        /// <param name="workItemLinkInfos">The hierarchy of work items.</param>
        /// <returns>The work items collection.</returns>
        WorkItemCollection GetWorkItemsOfTypesInIteration(IProject project, int iterationId, List<string> backlogItemTypes, out WorkItemLinkInfo[] workItemLinkInfos);

        /// <summary>
        /// Retrieve all backlog items of type.
        /// </summary>
        /// <param name="project">The team project.</param>
        /// <param name="backlogItemTypes">The backlog items types.</param>
        /// <param name="applicationContext">Application Context</param>
        /// <param name="workItemLinkInfos">The hierarchy of work items.</param>
        /// <returns>The work items collection.</returns>
        WorkItemCollection GetWorkItemsOfTypesUnderProject(IProject project, List<string> backlogItemTypes, IApplicationContext applicationContext, out WorkItemLinkInfo[] workItemLinkInfos);

        /// <summary>
        /// Retrieve all BacklogItems with the given State.
        /// </summary>
        /// <remarks>
        /// Typically, this is used to Retrieve all Deleted BacklogItems.
        /// These items are hidden from the client, the assumption being that
        /// the Team Project has been configured to have a Deleted State which
        /// represents "the work item has been deleted"
        /// </remarks>
        /// <param name="state">Desired Workitem State</param>
        /// <param name="applicationContext">Application context</param>
        /// <param name="workItemLinkInfos">The hierarchy of BacklogItems</param>
        /// <returns>
        /// The work item list.
        /// </returns>
        IList GetBacklogItemsForState(string state, IApplicationContext applicationContext, out WorkItemLinkInfo[] workItemLinkInfos);

        /// <summary>
        /// Retrieve all descendant work items from the source work items.
        /// </summary>
        /// <param name="applicationContext">
        /// Take execution context.
        /// </param>
        /// <param name="sourceWorkItemIds">
        /// Take source work item ids.
        /// </param>
        /// <param name="workItemLinkInfos">
        /// The hierarchy of BacklogItems.
        /// </param>
        /// <returns>
        /// The work item list.
        /// </returns>
        IList GetDescendantWorkItems(IProject project, IApplicationContext applicationContext, List<int> sourceWorkItemIds, out WorkItemLinkInfo[] workItemLinkInfos);

        /// <summary>
        /// Retrieve the node path of the given iteration.
        /// </summary>
        /// <param name="projectId">
        /// The project id.
        /// </param>
        /// <param name="iterationId">
        /// Chosen iteration id.
        /// </param>
        /// <returns>
        /// The iteration path.
        /// </returns>
        string GetNodePath(int projectId, int iterationId);
    }
}
