using System;

namespace Pelvorix.AldaVio.Core.Widget.FeatureStatus
{
    /// <summary>
    /// A feature or initiative row; the target date, value and effort stay null when the item lacks
    /// that field.
    /// </summary>
    public class FeatureStatusItem
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public string Type { get; set; }

        public string State { get; set; }

        public bool IsDone { get; set; }

        public DateTime? TargetDate { get; set; }

        public double? BusinessValue { get; set; }

        public double? Effort { get; set; }
    }
}
