/*
 * Creates, reads, queries and saves TFS work items. Queries can be scoped by project, iteration,
 * area, team field or backlog ids, and can take excluded states or the configuration engine.
 * Several queries also return the WorkItemLinkInfo array for the result through an out parameter.
 */
namespace Pelvorix.AldaVio.Domain.Daos
{
	using System.Collections;
	using System.Collections.Generic;
	using Microsoft.TeamFoundation.WorkItemTracking.Client;
	using Pelvorix.AldaVio.Domain.Models.Context;
	using Pelvorix.AldaVio.Domain.Projects;
	using Pelvorix.AldaVio.Domain.Services.Configuration;

	public interface IWorkItemDao
	{
		WorkItem CreateWorkItem(int projectId, string workItemType);
		
		WorkItem GetWorkItem(int id);
		
		WorkItemCollection GetWorkItems(List<int> ids, IProject project);
		
		void Save(WorkItem item);
		
		void SaveAll(WorkItemCollection workItems);
		
		IList GetAllWorkItems(IProject project, int iterationId, int areaId);

		/// <summary>
		/// The out array gives the links between the returned items, so callers can rebuild
		/// hierarchy, for example through NodeTree.BuildFromLinks.
		/// </summary>
		IList GetAllActiveWorkItems(IProject project, int iterationId, int areaId, string teamField, string teamFieldReferenceName, out WorkItemLinkInfo[] workItemLinkInfos);
		
		WorkItemCollection GetEstimatedWorkItems(IProject project, IConfigurationEngine configurationEngine);

		IList GetWorkItemsUnderIteration(IProject project, string teamId, bool ignoreTeamClassification, int iterationId, int areaId, string teamField, string teamFieldReferenceName, IApplicationContext applicationContext, out WorkItemLinkInfo[] workItemLinkInfos);

		string GetNodePath(int projectId, int iterationId);

		WorkItemCollection GetFeatureWorkItems(IProject project, string featureWorkItemType, int iterationId, int areaId, List<string> excludedStates, out WorkItemLinkInfo[] workItemLinkInfos);

		IEnumerable<WorkItem> GetFeatureWorkItemsFor(IProject project, string featureWorkItemType, out WorkItemLinkInfo[] workItemLinkInfos, IEnumerable<int> backlogIds);

		WorkItemCollection GetWorkItemHierarchyToMove(IProject project, IEnumerable<int> sourceWorkItemIds, out WorkItemLinkInfo[] workItemLinkInfos);

		IEnumerable<WorkItemLinkInfo> GetParentLinksFor(int workItemId);

		/// <summary>
		/// Runs caller-supplied WIQL text as given.
		/// </summary>
		WorkItemCollection ExecuteWIQL(string wiql);
	}
}
