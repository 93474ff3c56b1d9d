/*
 * Holds the editor form state for a feature status widget, on top of the shared editor fields from
 * WidgetEditorViewModel: three dropdown option lists, the target-date flag, the chosen value and
 * effort sources and an item limit kept as text.
 */
using System.Collections.Generic;
using System.Web.Mvc;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget
{
    public class FeatureStatusEditorViewModel : WidgetEditorViewModel
    {
        /// <summary>
        /// Every option list starts empty rather than null, so code that fills or renders them can
        /// use them right away; TargetDate starts unchecked.
        /// </summary>
        public FeatureStatusEditorViewModel()
        {
            States = new List<SelectListItem>();
            BusinessValueSources = new List<SelectListItem>();
            EffortSources = new List<SelectListItem>();

            TargetDate = false;
        }

        public List<SelectListItem> States { get; set; }

        public List<SelectListItem> BusinessValueSources { get; set; }

        public List<SelectListItem> EffortSources { get; set; }

        public bool TargetDate { get; set; }

        public string BusinessValueSource { get; set; }

        public string EffortSource { get; set; }

        public string MaxItemCount { get; set; }
    }
}
