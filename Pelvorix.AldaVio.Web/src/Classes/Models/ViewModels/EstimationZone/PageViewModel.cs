using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Classes.Models.ViewModels.EstimationZone
{
    /// <summary>
    /// Describes one page of estimation cards, with first-page and last-page flags and the
    /// disabled-attribute text for the previous and next buttons.
    /// </summary>
    public class PageViewModel
    {
        public List<CardViewModel> Items { get; set; }
        
        public bool IsLastPage { get; set; }
        
        public bool IsFirstPage { get; set; }

        public string PreviousButtonDisabledAttribute { get; set; }

        public string NextButtonDisabledAttribute { get; set; }
    }
}
