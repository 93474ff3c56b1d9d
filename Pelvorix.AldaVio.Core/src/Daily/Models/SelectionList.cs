/*
 * Pairs one chosen item with the full list of items offered.
 */
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Core.Daily.Models
{
	public class SelectionList
	{
		public SelectionListItem Selection { get; set; }

		public IEnumerable<SelectionListItem> List { get; set; }
	}
}
