/*
 * Holds one configuration file's name, validity, message and whether it was applied.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.PlanningBoard
{
    public class ConfigurationFileViewModel
    {
        public string Name { get; set; }
        public bool Valid { get; set; }
        public string Message { get; set; }
        public bool Applied { get; set; }
    }
}
