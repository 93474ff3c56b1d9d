/*
 * Builds dropdown data for a project's areas, either as a flat list of SelectListItem or as a
 * nested SelectTreeItem tree. Both paths fetch the root area and the project's areas from the
 * repository, drop those whose Level is -1, and emit the root at depth 0. They then walk
 * ChildAreas depth-first, prefixing each name with one bullet per depth. The IProjectContext
 * overloads use the current project, an empty team id and false for ignoreTeamClassification.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Repositories;


namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Helpers
{
	public static class AreasHelper
	{
		#region Public Methods

		public static List<SelectListItem> ConvertAreasToSelectListItems(IProjectContext project, IAreaRepository areaRepository, int selectedArea)
		{
			return ConvertAreasToSelectListItems(project.CurrentProject, string.Empty, false, areaRepository, selectedArea);
		}

		public static SelectTreeItem ConvertAreasToSelectTreeItem(IProjectContext project, IAreaRepository areaRepository, int selectedArea)
		{
			return ConvertAreasToSelectTreeItem(project.CurrentProject, string.Empty, false, areaRepository, selectedArea);
		}

		public static SelectTreeItem ConvertAreasToSelectTreeItem(IProject project, string teamId, bool ignoreTeamClassification, IAreaRepository areaRepository, int selectedArea)
		{
			var rootArea = areaRepository.FindRootArea(project.Id);
			// Areas with Level -1 are skipped only at this first level; nested ChildAreas are
			// walked without that filter.
			var allAreas = areaRepository.FindAll(project.Id, teamId, ignoreTeamClassification).Where(a => a.Level != -1);

			// Select tree
			var root = rootArea.ToSelectTreeItem(0, selectedArea);
			// The root takes depth 0, so its direct children start at tree level 1.
			AddChildrenAreas(root, allAreas, 1, selectedArea);

			return root;
		}

		public static List<SelectListItem> ConvertAreasToSelectListItems(IProject project, string teamId, bool ignoreTeamClassification, IAreaRepository areaRepository, int selectedArea)
		{
			var items = new List<SelectListItem>();

			var rootArea = areaRepository.FindRootArea(project.Id);
			var allAreas = areaRepository.FindAll(project.Id, teamId, ignoreTeamClassification).Where(a => a.Level != -1);

			items.Add(rootArea.ToSelectListItem(0, selectedArea));
			// Pre-order traversal puts each parent directly before its descendants, so the bullet
			// prefixes alone show the nesting in a flat list.
			GetChildAreas(items, allAreas, 1, selectedArea);

			return items;
		}

		#endregion

		#region Private Methods

		private static void AddChildrenAreas(SelectTreeItem selectTreeItem, IEnumerable<Area> areas, int level, int selectedArea)
		{
			foreach (var area in areas)
			{
				var item = area.ToSelectTreeItem(level, selectedArea);
				selectTreeItem.Children.Add(item);
				// Each recursive call raises the depth by one, so its children are indented one
				// bullet further.
				if (area.ChildAreas.Count > 0) AddChildrenAreas(item, area.ChildAreas, level + 1, selectedArea);
			}
		}

		private static void GetChildAreas(List<SelectListItem> selectListItems, IEnumerable<Area> areas, int level, int selectedArea)
		{
			foreach (var area in areas)
			{
				selectListItems.Add(area.ToSelectListItem(level, selectedArea));
				if (area.ChildAreas.Count > 0) GetChildAreas(selectListItems, area.ChildAreas, level + 1, selectedArea);
			}
		}

		private static SelectListItem ToSelectListItem(this Area area, int level, int selectedArea)
		{
			var selected = area.Id == selectedArea;
			// For example, level 2 and name "Web" give "••  Web": two bullets, then two spaces.
			var text = level == 0 ? area.Name : string.Format("{0}  {1}", new string('•', level), area.Name);

			return new SelectListItem
			{
				Text = text,
				Value = area.Id.ToString(CultureInfo.InvariantCulture),
				Selected = selected
			};
		}

		private static SelectTreeItem ToSelectTreeItem(this Area area, int level, int selectedArea)
		{
			return new SelectTreeItem
			{
				TreeLevel = level,
				ItemLevel = area.Level + 1,
				Text = level == 0 ? area.Name : string.Format("{0}  {1}", new string('•', level), area.Name),
				Id = area.Id.ToString(CultureInfo.InvariantCulture),
				Selected = area.Id == selectedArea,
				Path = area.Path,
				Children = new List<SelectTreeItem>()
			};
		}
		#endregion
	}
}
