using System.Collections.Generic;
using System.Web.Mvc;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget
{
    /// <summary>
    /// Editor state shared by the repository-backed widgets, filled by
    /// IWidgetEditorService.FillBaseViewModel. Ids are text, as the configuration keeps them; the
    /// lists start empty.
    /// </summary>
    public class WidgetEditorViewModel
    {
        public WidgetEditorViewModel()
        {
            Projects = new List<SelectListItem>();
            Teams = new List<SelectListItem>();
            Iterations = new List<SelectListItem>();
            Areas = new List<SelectListItem>();
        }

        public string Name { get; set; }
        public string ProjectGuid { get; set; }
        public string TeamId { get; set; }
        public string IterationId { get; set; }
        public string AreaId { get; set; }
        public bool IgnoreTeamClassification { get; set; }
        public List<SelectListItem> Projects { get; set; }
        public List<SelectListItem> Teams { get; set; }
        public List<SelectListItem> Iterations { get; set; }
        public List<SelectListItem> Areas { get; set; }
        public WidgetSizeEditorViewModel WidgetSizeEditorViewModel { get; set; }
    }
}
