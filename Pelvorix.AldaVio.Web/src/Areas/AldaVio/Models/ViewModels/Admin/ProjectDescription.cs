/*
 * Pairs a team project's Guid identifier with its name, for the admin page's project lists.
 */
using System;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Admin
{
    /// <summary>
    /// One team project.
    /// </summary>
    public class ProjectDescription
    {
        public Guid Id { get; set; }

        public string Name { get; set; }
    }
}
