/*
 * Holds one page of estimation cards plus the first/last flags and attribute text the view uses
 * for its paging buttons.
 */
using System;
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.EstimationBoard
{
	public class PageViewModel
	{
		public List<CardViewModel> Items { get; set; }
		public Boolean IsLastPage { get; set; }
		public Boolean IsFirstPage { get; set; }
		public String PreviousButtonDisabledAttribute { get; set; }
		public String NextButtonDisabledAttribute { get; set; }
	}
}
