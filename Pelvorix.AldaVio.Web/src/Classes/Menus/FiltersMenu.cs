/*
 * Builds a Filters menu with two child items that toggle backlog item filters. The constructor
 * resolves the user context, then builds the menu straight away. The current filter names decide
 * whether the parent and each child show the checked or unchecked image.
 */
using Microsoft.TeamFoundation.WebAccess.Controls;
using Pelvorix.AldaVio.Domain.Properties;
using System.Collections.Generic;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;

namespace Pelvorix.AldaVio.Web.Classes.Menus
{
	public class FiltersMenu : MenuItem
	{
		private readonly IUserContext userContext;

		public FiltersMenu()
		{
			// Must be assigned before CreateMenu runs, since CreateMenu reads the current filters
			// through it.
			userContext = ClientContainer.Instance.Resolve<IUserContext>();
			CreateMenu();
		}

		private void CreateMenu()
		{
			List<string> filters = userContext.Filters.GetCurrentFilters();

			// Either filter being on marks the parent Filters menu as checked.
			bool showNotResolvedWorkItems = filters.Contains("NotDoneBacklogItemsFilter");
			bool hideDescendantWorkItems = filters.Contains("HideBacklogItemsFromOtherIterationsFilter");
			string checkStatus = showNotResolvedWorkItems || hideDescendantWorkItems ? "checked" : "unchecked";

			Id = "Filters";
			Text = Resources.CardFilter;
			// The status word becomes the image file name, so this is either checked.gif or
			// unchecked.gif.
			ImageUrl = string.Format("~/AldaVio/Resources/Images/{0}.gif", checkStatus);
			ChildItems.Add(CreateNotDoneBacklogItemsMenuItem(showNotResolvedWorkItems));
			ChildItems.Add(CreateHideBacklogItemsFromChildIterationsMenuItem(hideDescendantWorkItems));
		}

		private static MenuItem CreateNotDoneBacklogItemsMenuItem(bool enabled)
		{
			string status = enabled ? "checked" : "unchecked";

			// The menu id, the ToggleFilter argument and the filter name checked in CreateMenu
			// must be the same string.
			return new MenuItem()
			{
				Id = "NotDoneBacklogItemsFilter",
				Text = Resources.ShowResolvedWorkitems,
				ImageUrl = string.Format("~/AldaVio/Resources/Images/{0}.gif", status),
				Action = "ToggleFilter('NotDoneBacklogItemsFilter')"
			};
		}

		private static MenuItem CreateHideBacklogItemsFromChildIterationsMenuItem(bool enabled)
		{
			string status = enabled ? "checked" : "unchecked";

			// As in the other child item, the id, the ToggleFilter argument and the name tested in
			// CreateMenu must be the same string.
			return new MenuItem()
			{
				Id = "HideBacklogItemsFromOtherIterationsFilter",
				Text = Resources.HideWorkitemsFromChildIterations,
				ImageUrl = string.Format("~/AldaVio/Resources/Images/{0}.gif", status),
				Action = "ToggleFilter('HideBacklogItemsFromOtherIterationsFilter')"
			};
		}
	}
}
