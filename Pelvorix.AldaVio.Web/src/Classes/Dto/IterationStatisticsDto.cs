using System.Collections.Generic;
using System.Runtime.Serialization;
using Pelvorix.AldaVio.Domain.Services.Configuration.FeaturesItems;
using Pelvorix.AldaVio.Domain.Services.Statistics;

namespace Pelvorix.AldaVio.Web.Classes.Dto
{
    /// <summary>
    /// An iteration's statistics for the side panel's script; points and hours only where their
    /// fields are configured.
    /// </summary>
    [DataContract]
    public class IterationStatisticsDto
    {
        [DataMember]
        public int TotalWorkItems { get; set; }

        [DataMember]
        public int DoneWorkItems { get; set; }

        /// <summary>
        /// Stays null without a story points field, so the script can tell "not configured" apart
        /// from zero points.
        /// </summary>
        [DataMember]
        public double? StoryPoints { get; set; }

        [DataMember]
        public double? DoneStoryPoints { get; set; }

        [DataMember]
        public double? HoursRemaining { get; set; }

        [DataMember]
        public Dictionary<string, int> BacklogItemCount { get; set; }

        public IterationStatisticsDto(IIterationStatistics statistics, Features features)
        {
            TotalWorkItems = statistics.TotalNbWorkItems;
            DoneWorkItems = statistics.NbDone;
            BacklogItemCount = statistics.BacklogItemCount;
            // Points and done points are set together: both have values or both stay null.
            if (features.Statistics.StoryPointsField.IsConfigured)
            {
                StoryPoints = statistics.StoryPoints;
                DoneStoryPoints = statistics.DoneStoryPoints;
            }

            // Hours likewise stay null when no work remaining field is configured.
            if (features.Statistics.WorkRemainingField.IsConfigured)
                HoursRemaining = statistics.HourRemainingTotal;
        }
    }
}
