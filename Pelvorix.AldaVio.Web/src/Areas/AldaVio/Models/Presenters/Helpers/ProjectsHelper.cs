/*
 * Builds drop-down items for projects. It takes the URIs of the projects returned by the web
 * context's GetMyProjects and resolves them to projects through the repository. Each item uses the
 * project name as both its text and its value, and is selected when the name matches
 * selectedProject, ignoring case.
 */
using Microsoft.TeamFoundation.Server.WebAccess;
using Pelvorix.AldaVio.Domain.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Helpers
{
    public class ProjectsHelper
    {
        public static List<SelectListItem> ConvertProjectsToSelectListItems(TfsWebContext tfsWebContext, IProjectRepository projectRepository, string selectedProject)
        {
            var projects = projectRepository.GetProjects(tfsWebContext.GetMyProjects().Select(kvp => kvp.Key.Uri));
            return projects.Select(p => new SelectListItem
            {
                Text = p.Name,
                Value = p.Name,
                Selected = string.Equals(p.Name, selectedProject, StringComparison.InvariantCultureIgnoreCase)
            }).ToList();
        }
    }
}
