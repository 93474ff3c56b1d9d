/*
 * Holds the board-name choices for a selection list, starting empty, plus the details of the
 * selected board.
 */
using System.Collections.Generic;
using System.Web.Mvc;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Configuration
{
	public class FastTrackViewModel
	{
		public FastTrackViewModel()
		{
			BoardNames = new List<SelectListItem>();
		}

		public List<SelectListItem> BoardNames { get; set; }
		public FastTrackBoardViewModel SelectedBoard { get; set; }
	}
}
