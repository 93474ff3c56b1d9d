/*
 * Groups the well-formed team projects under their project collections. The one public method
 * queries the catalog at the application host level for collection and project nodes. It makes
 * every collection a key with an empty list and keeps the projects whose state parses to
 * WellFormed. It then attaches each kept project to the collection whose full path equals the
 * project's parent path.
 */
using Microsoft.Azure.Boards.CssNodes;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.Framework.Common;
using Microsoft.TeamFoundation.Framework.Server;
using Microsoft.TeamFoundation.Server.Core;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Newtonsoft.Json;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using System;
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Domain.Repositories
{
    public class CatalogNodeRepository : ICatalogNodeRepository
    {
        private readonly IContextProvider contextProvider;

        public CatalogNodeRepository(IContextProvider contextProvider)
        {
            this.contextProvider = contextProvider;
        }

        public Dictionary<CatalogNode, List<CatalogNode>> GetSortedProjectCatalogNodes()
        {
            var applicationHostType = TeamFoundationHostType.Application;            
            IVssRequestContext vssRequestContext = contextProvider.RequestContext;
            // The catalog service is fetched and queried at the application host level, so the
            // current request context is converted to that level first.
            IVssRequestContext applicationRequestContext = vssRequestContext.To(applicationHostType);
            Guid[] catalogResourceTypes = new Guid[] { CatalogResourceTypes.ProjectCollection, CatalogResourceTypes.TeamProject };

            List<CatalogNode> list = applicationRequestContext.GetService<TeamFoundationCatalogService>().QueryNodes(applicationRequestContext, new string[] { "3eYRYkJOok6GHrKam0AcAA==**" }, catalogResourceTypes, CatalogQueryOptions.None);

            List<CatalogNode> listOfProjects = new List<CatalogNode>();

            // Collections are indexed by full path so that projects can later be matched through
            // their ParentPath; Add throws if two collections share a full path.
            Dictionary<string, CatalogNode> parents = new Dictionary<string, CatalogNode>();

            Dictionary<CatalogNode, List<CatalogNode>> dictionaryOfProjects = new Dictionary<CatalogNode, List<CatalogNode>>();
            // Register each project collection and keep only team projects in 'WellFormed' state
            foreach (var node in list)
            {
                if (node.Resource.ResourceTypeIdentifier.Equals(CatalogResourceTypes.ProjectCollection))
                {
                    parents.Add(node.FullPath, node);
                    dictionaryOfProjects.Add(node, new List<CatalogNode>());
                }
                else
                {
                    CommonStructureProjectState state;
                    // A project whose ProjectState does not parse is dropped, as is any parsed
                    // state other than WellFormed.
                    if (ConvertUtility.TryParseEnum(node.Resource.Properties["ProjectState"], out state))
                    {
                        if (state == CommonStructureProjectState.WellFormed)
                            listOfProjects.Add(node);
                    }
                }
            }

            // This second pass runs only after every collection is registered, because a project
            // can come before its collection in the query results.
            foreach (var node in listOfProjects)
            {
                // A project whose parent collection was not returned is skipped without error.
                if (parents.TryGetValue(node.ParentPath, out var parent))
                {
                    dictionaryOfProjects[parent].Add(node);
                }
            }

            // Collections with no well-formed projects still appear, each with an empty list.
            return dictionaryOfProjects;
        }
    }
}
