/*
 * Turns iterations into selection list items, copying each iteration's Id into Id and Name into
 * Label, the same mapping used for areas.
 */
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Core.Daily.Models;
using Pelvorix.AldaVio.Core.Tfs;

namespace Pelvorix.AldaVio.Core.Daily
{
	public static class IterationExtensionMethods
	{
		public static IEnumerable<SelectionListItem> ToSelectionListModels(this IEnumerable<Iteration> iterations)
		{
			// Deferred; the mapping runs on each enumeration.
			return iterations.Select(ToSelectionListModel);
		}

		public static SelectionListItem ToSelectionListModel(this Iteration iteration)
		{
			return new SelectionListItem
			{
				Id = iteration.Id,
				Label = iteration.Name
			};
		}
	}
}
