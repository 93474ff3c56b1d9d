/*
 * Holds one fast-track board for a view: its identifier, its name and its column configurations.
 */
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Configuration
{
	public class FastTrackBoardViewModel
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public IEnumerable<FastTrackColumnConfigurationViewModel> Columns { get; set; }
	}
}
