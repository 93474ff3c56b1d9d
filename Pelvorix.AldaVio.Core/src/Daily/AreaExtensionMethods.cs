/*
 * Turns areas into selection list items, copying each area's Id into Id and Name into Label.
 */
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Core.Daily.Models;
using Pelvorix.AldaVio.Core.Tfs;

namespace Pelvorix.AldaVio.Core.Daily
{
	public static class AreaExtensionMethods
	{
		public static IEnumerable<SelectionListItem> ToSelectionListModels(this IEnumerable<Area> areas)
		{
			// Deferred: nothing is mapped until the result is enumerated.
			return areas.Select(ToSelectionListModel);
		}

		public static SelectionListItem ToSelectionListModel(this Area area)
		{
			return new SelectionListItem
			{
				Id = area.Id,
				Label = area.Name
			};
		}
	}
}
