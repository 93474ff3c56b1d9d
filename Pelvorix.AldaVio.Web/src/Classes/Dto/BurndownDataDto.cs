using System.Runtime.Serialization;
using System.Web;
using Pelvorix.AldaVio.Domain.Daos;

namespace Pelvorix.AldaVio.Web.Classes.Dto
{
    /// <summary>
    /// Defines the data structure of the burndown chart data.
    /// </summary>
    [DataContract]
    public class BurndownDataDto
    {
        /// <summary>
        /// Gets or sets the points of the burndown chart.
        /// </summary>
        [DataMember]
        public CategorizedChartData Points { get; set; }
        
        /// <summary>
        /// Gets or sets the title of the burndown chart.
        /// </summary>
        [DataMember]
        public string ChartTitle { get; set; }

        /// <summary>
        /// Gets or sets the remaining work legend label of the burndown chart.
        /// </summary>
        [DataMember]
        public string BurndownRemainingLegendLabel { get; set; }

        /// <summary>
        /// Gets or sets the ideal trend legend label of the burndown chart.
        /// </summary>
        [DataMember]
        public string BurndownIdealTrendLegendLabel { get; set; }

        /// <summary>
        /// Gets or sets the message when no data are available at the moment.
        /// </summary>
        [DataMember]
        public string NoDataMessage { get; set; }

        /// <summary>
        /// Gets or sets the label of tooltip of the date figure.
        /// </summary>
        [DataMember]
        public string DateTooltipLabel { get; set; }

        /// <summary>
        /// Gets or sets the label of the remaining figure.
        /// </summary>
        [DataMember]
        public string RemainingTooltipLabel { get; set; }

        /// <summary>
        /// Gets or sets the unit used for displaying the burndown values.
        /// </summary>
        [DataMember]
        public string ChartUnit { get; set; }
    }
}
