using System.Collections.Generic;

namespace Pelvorix.AldaVio.Core.Daily.History
{
    /// <summary>
    /// What changed on one work item and its children, oldest change first; the client keeps the
    /// changes made since yesterday.
    /// </summary>
    public class HistoricInformation
    {
        public HistoricInformation()
        {
            StateChanges = new List<FieldHistory>();
            MovedBack = new List<FieldHistory>();
            RemainingWorkChanges = new List<FieldHistory>();
        }

        public int Id { get; set; }

        public List<FieldHistory> StateChanges { get; set; }

        /// <summary>
        /// The item's own state changes into an earlier stand-up section.
        /// </summary>
        public List<FieldHistory> MovedBack { get; set; }

        public List<FieldHistory> RemainingWorkChanges { get; set; }
    }
}
