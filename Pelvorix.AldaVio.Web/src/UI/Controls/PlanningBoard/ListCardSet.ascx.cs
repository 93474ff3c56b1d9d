using System.Collections.Generic;
using Pelvorix.AldaVio.Web.Classes.Presenters;

namespace Pelvorix.AldaVio.Web.UI.Controls.PlanningBoard
{
    /// <summary>
    /// The cards of the planning board's list, or the children of one card.
    /// </summary>
    public partial class ListCardSet : AldaVioControl
    {
        public int ParentId { get; set; }

        public List<PlanningBoardCardDTO> PlanningBoardCards { get; set; }

        public bool IsSortable { get; set; } = true;
    }
}
