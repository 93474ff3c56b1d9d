/*
 * Describes one node of an area tree for display: its id, name, path, CSS classes and child areas
 * nested in Areas.
 */
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog
{
    public class AreaViewModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string LevelCssClass { get; set; }
        public string SelectedCssClass { get; set; }
        public string ChildrenCssClass { get; set; }
        public string ChildrenButtonCssClass { get; set; }
        public List<AreaViewModel> Areas { get; set; }

        public string Path { get; set; }

        /// <summary>
        /// Areas starts empty so a leaf node can be iterated without a null check.
        /// </summary>
        public AreaViewModel()
        {
            Areas = new List<AreaViewModel>();
        }
    }
}
