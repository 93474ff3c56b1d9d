/*
 * Maps the project's iteration tree to Backlog models. Each model carries its id, name, depth
 * level and, when a sprint type is configured, the id of the matching sprint work item. A team
 * root iteration, when set and found, limits the tree to its children; otherwise the project's
 * iteration roots are used. Sprint work item ids are fetched into a dictionary keyed by iteration
 * id and type name, and ConvertNodeToBacklog reads from it. GetBacklogs walks the tree depth
 * first, parent before children.
 */
using System;
using System.Collections.Generic;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Daos;
using Pelvorix.AldaVio.Exceptions;
using Pelvorix.AldaVio.Models.Context;
using Pelvorix.AldaVio.Projects;
using Pelvorix.AldaVio.Services.Configuration;
using Pelvorix.AldaVio.Settings;

namespace Pelvorix.AldaVio.Repositories
{
  public class BacklogRepository : IBacklogRepository
  {
    private readonly IProjectDao projectDao;
    private readonly IWorkItemDao workItemDao;
    private readonly IApplicationContext applicationContext;

    public BacklogRepository(IProjectDao projectDao, IWorkItemDao workItemDao, IApplicationContext applicationContext)
    {
      this.projectDao = projectDao;
      this.applicationContext = applicationContext;
      this.workItemDao = workItemDao;
    }

    public Models.Backlog GetRootBacklog(IProject project)
    {
      var tfsProject = projectDao.GetProject(project.Id);
      // FindTeamRootNode returns null both when the team has no root iteration and when its lookup
      // fails.
      var rootBacklogNode = this.FindTeamRootNode(tfsProject);
      if (rootBacklogNode == null)
      {
        // Without a usable team root, the project itself stands in as the root, with the project
        // id and Level -1.
        return new Models.Backlog
          {
            Id = project.Id,
            Name = project.Name,
            Level = -1,
          };
      }
      return this.GetBacklog(project, rootBacklogNode.Id);
    }

    public Models.Backlog GetBacklog(IProject project, int backlogId)
    {
      var tfsProject = this.projectDao.GetProject(project.Id);
      var backlogNode = tfsProject.FindNodeInSubTree(backlogId);
      // Sprint work items are queried for this one iteration only.
      var sprintWorkItemIds = this.GetSprintWorkItemIdsInIteration(project, backlogId);
      return this.ConvertNodeToBacklog(backlogNode, sprintWorkItemIds);
    }

    public Models.Backlog GetAncestorAt(IProject project, Models.Backlog backlog, int level)
    {
      var tfsProject = this.projectDao.GetProject(project.Id);
      var node = tfsProject.FindNodeInSubTree(backlog.Id);
      var current = node;
      // Climbing starts at the node itself and takes Level - level steps. For Level 3 and level
      // 1 that is two steps up.
      for (int i = backlog.Level; i > level; i--)
      {
        current = current.ParentNode;
      }
      // The sprint work item is looked up for the ancestor's iteration, not for the starting
      // backlog.
      var sprintWorkItemIds = this.GetSprintWorkItemIdsInIteration(project, current.Id);
      return this.ConvertNodeToBacklog(current, sprintWorkItemIds);
    }

    public List<Models.Backlog> GetBacklogs(IProject project)
    {
      try
      {
        var result = new List<Models.Backlog>();
        var tfsProject = this.projectDao.GetProject(project.Id);

        var rootNodes = this.FindIterationRootNodes(tfsProject);
        // A single query for the whole project serves every node of the walk, instead of one query
        // per node.
        var sprintWorkItemIds = this.GetSprintWorkItemIdsUnderProject(project);

        this.GetBacklogsFromNodes(rootNodes, result, sprintWorkItemIds);

        return result;
      }
      catch (Exception e)
      {
        // Any failure is rethrown with the project id, and the original exception is kept as the
        // inner one.
        throw new AldaVioException("GetBacklogsInfos isn't able to get the backlogs informations of the project with id = " + project.Id, e);
      }
    }

    public bool ExistsUnder(Project project, int rootId, int iterationId)
    {
      try
      {
        // An iteration counts as being under itself, so no tree lookup is needed.
        if (iterationId == rootId)
        {
          return true;
        }

        // A root id equal to the project id means the whole project, so the iteration is searched
        // in the project's full tree.
        if (rootId == project.Id)
        {
          project.FindNodeInSubTree(iterationId);  //Throws exception if node is not sub tree
        }
        else
        {
          Node node = project.FindNodeInSubTree(rootId);  //Throws exception if rootId is not found
          node.FindNodeInSubTree(iterationId);            //Throws exception if iterationId is not sub tree of rootId
        }
        return true;
      }
      catch (Exception)
      {
        // Any exception from the lookups, whatever its cause, gives false.
        return false;
      }
    }

    private void GetBacklogsFromNodes(NodeCollection nodes, List<Models.Backlog> backlogs, Dictionary<string, int> sprintWorkItemIds)
    {
      foreach (Node node in nodes)
      {
        // A node is added only if all iterations are shown or it is a favorite. Its children are
        // still visited, so a favorite under a skipped parent is still listed.
        if (this.applicationContext.Favorites.ViewAllIterations || this.applicationContext.IsFavoriteIteration(node.Id))
        {
          backlogs.Add(this.ConvertNodeToBacklog(node, sprintWorkItemIds));
        }

        if (node.HasChildNodes)
        {
          this.GetBacklogsFromNodes(node.ChildNodes, backlogs, sprintWorkItemIds);
        }
      }
    }

    private Models.Backlog ConvertNodeToBacklog(Node node, Dictionary<string, int> sprintWorkItemIds)
    {
      var backlog = new Models.Backlog
        {
          Id = node.Id,
          Name = node.Name,
          Level = node.Path.Split('\\').Length - 2
        };
      // The sprint setup comes from the application context's current project, not from the
      // project passed to the public method.
      var sprint = this.applicationContext.Project.CurrentProject.ConfigurationEngine.FindSprintFor(backlog);
      if (sprint.IsConfigured)
      {
        // For node 42 and type "Sprint" the key is "42;Sprint"; no match gives 0. When no sprint
        // is configured, the field keeps its default.
        backlog.SprintWorkItemId = sprintWorkItemIds.ContainsKey(node.Id + ";" + sprint.WorkItemType) ? sprintWorkItemIds[node.Id + ";" + sprint.WorkItemType] : 0;
      }
      return backlog;
    }

    private Dictionary<string, int> GetSprintWorkItemIdsInIteration(IProject project, int iterationId)
    {
      var workItemTypes = project.ConfigurationEngine.GetSprintWorkItemTypes();
      // Without sprint work item types, no query is made and every lookup misses.
      if (workItemTypes.Count == 0)
      {
        return new Dictionary<string, int>();
      }
      WorkItemLinkInfo[] workItemLinkInfo;
      var workItems = this.workItemDao.GetWorkItemsOfTypesInIteration(project, iterationId, workItemTypes, out workItemLinkInfo);
      return BuildSprintWorkItemsDictionary(workItems);
    }

    private Dictionary<string, int> GetSprintWorkItemIdsUnderProject(IProject project)
    {
      var workItemTypes = project.ConfigurationEngine.GetSprintWorkItemTypes();
      if (workItemTypes.Count == 0)
      {
        return new Dictionary<string, int>();
      }
      WorkItemLinkInfo[] workItemLinkInfo;
      var workItems = this.workItemDao.GetWorkItemsOfTypesUnderProject(project, workItemTypes, this.applicationContext, out workItemLinkInfo);
      return BuildSprintWorkItemsDictionary(workItems);
    }

    private static Dictionary<string, int> BuildSprintWorkItemsDictionary(WorkItemCollection workItems)
    {
      var sprintWorkItemIds = new Dictionary<string, int>();
      foreach (WorkItem workItem in workItems)
      {
        // Items that share an iteration and a type overwrite each other, so the last one in the
        // collection wins.
        sprintWorkItemIds[workItem.IterationId + ";" + workItem.Type.Name] = workItem.Id;
      }
      return sprintWorkItemIds;
    }

    //Returns the root nodes array, which correspond to the iteration root node, if RootIteration is configured
    private NodeCollection FindIterationRootNodes(Project project)
    {
      var teamRootNode = this.FindTeamRootNode(project);
      if (teamRootNode == null)
      {
        return project.IterationRootNodes;
      }
      // The team root's children are returned, not the root itself, so the root never appears in
      // the list.
      return teamRootNode.ChildNodes;
    }

    private Node FindTeamRootNode(Project project)
    {
      var team = this.applicationContext.Project.CurrentTeam;
      if (team == null || String.IsNullOrEmpty(team.RootIteration))
      {
        return null;
      }

      try
      {
        // The root iteration is looked up by path in the iteration tree; a failed lookup returns
        // null below.
        return project.FindNodeInSubTree(team.RootIteration, Node.TreeType.Iteration);
      }
      catch (Exception)
      {
        return null;
      }
    }
  }

 }
