/*
 * Holds one work item's id, title, numeric effort and display color string.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard
{
    public class WorkItemViewModel
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public double Effort { get; set; }

        public string Color { get; set; }
    }
}
