using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Admin
{
    /// <summary>
    /// The team projects of each collection, keyed by collection name.
    /// </summary>
    public class ProjectListViewModel
    {
        public bool HasPermission { get; set; }

        public Dictionary<string, List<ProjectDescription>> Projects { get; set; }
    }
}
