using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog
{
    /// <summary>
    /// The side panel's iteration, area and team field tabs, with the selected entry of each;
    /// a selection is null when no entry matches.
    /// </summary>
    public class SidePanelViewModel
    {
        public AreaViewModel RootArea { get; set; }
        public BacklogBoxViewModel RootBacklog { get; set; }
        public List<BacklogBoxViewModel> Backlogs { get; set; }
        public IEnumerable<AreaViewModel> Areas { get; set; }
        public string SelectedTab { get; set; }
        public IEnumerable<TeamFieldViewModel> TeamFields { get; set; }
        public TeamFieldViewModel SelectedTeamField { get; set; }
        public BacklogBoxViewModel SelectedBacklog { get; set; }
        public AreaViewModel SelectedArea { get; set; }
    }
}
