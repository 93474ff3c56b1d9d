/*
 * Converts a tree of areas into a tree of area view models with the same shape. Each node gets CSS
 * classes for its nesting level, for whether it is the current project's area, and for whether its
 * children are shown, based on the expansion state kept in the planning board view.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.PlanningBoard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.PlanningBoard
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

		/// <summary>
		/// Appends one view model per area to the list it is given. For areas that have children it
		/// calls itself on the new view model's own Areas list, which nests the output as deep as
		/// the input. It returns the list it was given.
		/// </summary>
		private List<AreaViewModel> GetAreaViewModels(IEnumerable<Area> areas, List<AreaViewModel> areaViewModels)
		{
			foreach (var area in areas)
			{
				// This one flag sets two classes: the children container is hidden when collapsed,
				// and the toggle button points down when expanded and right when collapsed.
				var areChildrenExpanded = applicationContext.View.PlanningBoardAreaView.AreChildrenExpanded(area.Id);

				// The level class embeds the area's Level, so an area at level 2 gets child_lvl2.
				var areaViewModel = new AreaViewModel
				{
					Id = area.Id,
					Name = area.Name,
					LevelCssClass = string.Format("child_lvl{0}", area.Level),
					SelectedCssClass = applicationContext.Project.AreaId.Equals(area.Id) ? "selectedBacklog" : string.Empty,
					ChildrenCssClass = areChildrenExpanded ? string.Empty : "hidden",
					ChildrenButtonCssClass = areChildrenExpanded ? "childrenButtonDown" : "childrenButtonRight"
				};

				areaViewModels.Add(areaViewModel);

				if (area.ChildAreas.Count > 0)
				{
					GetAreaViewModels(area.ChildAreas, areaViewModel.Areas);
				}
			}

			return areaViewModels;
		}
	}
}
