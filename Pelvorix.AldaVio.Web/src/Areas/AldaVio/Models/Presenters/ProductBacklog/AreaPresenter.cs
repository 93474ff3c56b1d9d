/*
 * Builds a tree of area view models that mirrors the given area tree. It marks the area selected
 * in the project context and decides for each area whether its children are shown. The public
 * method seeds an empty list. The private overload walks the tree depth first, appends each node
 * to the list it was handed, and recurses into that node's own Areas list. Expansion comes from
 * the stored planning-board area view. Building the tree can also change that stored view: areas
 * whose subtree holds the selected area are expanded so the selection stays visible.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.ProductBacklog
{
    public class AreaPresenter : IAreaPresenter
    {
        private readonly IApplicationContext applicationContext;

        public AreaPresenter(IApplicationContext applicationContext)
        {
            this.applicationContext = applicationContext;
        }

        public IEnumerable<AreaViewModel> GetAreaViewModels(IEnumerable<Area> areas)
        {
            var areaViewModels = new List<AreaViewModel>();
            return GetAreaViewModels(areas, areaViewModels);
        }

        private List<AreaViewModel> GetAreaViewModels(IEnumerable<Area> areas, List<AreaViewModel> areaViewModels)
        {
            // Read once before the loop; every recursive call reads it again, but it is the same
            // context value for the whole walk.
            var currentProductAreaId = applicationContext.Project.AreaId;

            foreach (var area in areas)
            {
                var areChildrenExpanded = AreChildrenExpanded(area);

                var areaViewModel = new AreaViewModel
                {
                    Id = area.Id,
                    Name = area.Name,
                    LevelCssClass = string.Format("child_lvl{0}", area.Level),
                    SelectedCssClass = currentProductAreaId == area.Id ? "selectedBacklog" : string.Empty,
                    ChildrenCssClass = areChildrenExpanded ? string.Empty : "hidden",
                    ChildrenButtonCssClass = areChildrenExpanded ? "childrenButtonDown" : "childrenButtonRight",
                    Path = area.Path
                };
                areaViewModels.Add(areaViewModel);
                // Children go into the new view model's Areas list rather than the flat result, so
                // nesting in the output matches nesting in the input.
                if (area.ChildAreas.Count > 0) GetAreaViewModels(area.ChildAreas, areaViewModel.Areas);
            }

            return areaViewModels;
        }

        /// <summary>
        /// This is not a pure query. An area with the selected area beneath it is toggled in the stored view,
        /// so call it once per area per render.
        /// </summary>
        private bool AreChildrenExpanded(Area area)
        {
            if (applicationContext.View.PlanningBoardAreaView.AreChildrenExpanded(area.Id)) return true;

            var projectContext = applicationContext.Project;
            // The selected area itself is excluded, so its own children stay collapsed unless the
            // stored view says otherwise; only its ancestors are forced open.
            var realIsChildrenExpanded = area.Id != projectContext.AreaId && projectContext.CurrentProject.ExistsUnder(area.Id, projectContext.AreaId);
            // Reached only after the stored view reported collapsed, so the toggle records the
            // area as expanded and the next render returns early above.
            if (realIsChildrenExpanded) applicationContext.View.PlanningBoardAreaView.ToggleChildren(area.Id);

            return realIsChildrenExpanded;
        }
    }
}
