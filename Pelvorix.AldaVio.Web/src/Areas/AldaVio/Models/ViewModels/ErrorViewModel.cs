/*
 * Holds a single error message for display.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels
{
	public class ErrorViewModel
	{
		public string Message { get; set; }
	}
}
