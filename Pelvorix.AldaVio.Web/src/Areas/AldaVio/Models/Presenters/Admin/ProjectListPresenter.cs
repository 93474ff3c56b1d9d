/*
 * Builds the admin project-list view model from catalog nodes already grouped under parent nodes.
 * With permission, each parent's display name maps to a list holding the id and name of each of
 * its child projects. Without permission the dictionary is left empty.
 */
using Microsoft.TeamFoundation.Server.Core;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Admin;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Admin
{
    public class ProjectListPresenter : IProjectListPresenter
    {
        public ProjectListViewModel GetProjectListViewModel(bool hasPermission, Dictionary<CatalogNode, List<CatalogNode>> sortedCatalogNodes)
        {
            Dictionary<string, List<ProjectDescription>> dictionary = new Dictionary<string, List<ProjectDescription>>();
            if (hasPermission)
            {
                // Every child node needs a "ProjectId" property that holds a GUID string, or
                // building the description throws. Two parents with the same display name make
                // ToDictionary throw.
                dictionary = sortedCatalogNodes
                        .ToDictionary(kvp => kvp.Key.Resource.DisplayName, kvp => kvp.Value
                            .Select(n => new ProjectDescription
                            {
                                Id = new Guid(n.Resource.Properties["ProjectId"]),
                                Name = n.Resource.DisplayName
                            }).ToList());
            }

            return new ProjectListViewModel
            {
                HasPermission = hasPermission,
                Projects = dictionary
            };
        }
    }
}
