using System.Collections.Generic;

namespace Pelvorix.AldaVio.Core.Widget.FeatureStatus
{
    /// <summary>
    /// Which features and initiatives the widget lists and which values it shows.
    /// </summary>
    public class FeatureStatusConfiguration : WidgetConfiguration
    {
        public FeatureStatusConfiguration()
        {
            States = new List<string>();
        }

        /// <summary>
        /// The states listed; none chosen lists every state.
        /// </summary>
        public List<string> States { get; set; }

        /// <summary>
        /// Shows the target date (the configured end date field).
        /// </summary>
        public bool TargetDate { get; set; }

        /// <summary>
        /// The field the business value is read from; empty means the project's business value
        /// field.
        /// </summary>
        public string BusinessValueSource { get; set; }

        /// <summary>
        /// The field the effort is read from; empty means the project's effort field.
        /// </summary>
        public string EffortSource { get; set; }

        /// <summary>
        /// Kept as entered; a positive number limits the list, anything else does not.
        /// </summary>
        public string MaxItemCount { get; set; }
    }
}
