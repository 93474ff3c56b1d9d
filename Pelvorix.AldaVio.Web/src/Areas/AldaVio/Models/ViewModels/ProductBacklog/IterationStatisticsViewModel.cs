/*
 * Carries iteration totals for story points, work items and hours, each split into done, not done
 * or remaining, total and percent. It also holds the iteration dates as display strings and
 * per-type counts. Callers set all the numbers; only the two date flags and the hours label are
 * computed here.
 */
using System;
using System.Collections.Generic;
using Resources = Pelvorix.AldaVio.Domain.Properties.Resources;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog
{
	public class IterationStatisticsViewModel
	{
		/// <summary>
		/// BacklogItemTypes starts as an empty list, so it is non-null until a caller replaces it.
		/// </summary>
		public IterationStatisticsViewModel()
		{
			BacklogItemTypes = new List<BacklogItemTypeCountViewModel>();
		}

		public double DoneStoryPoints { get; set; }
		public double NotDoneStoryPoints { get; set; }
		public double TotalStoryPoints { get; set; }
		/// <summary>
		/// The percent values are stored as given and are never derived here from the done and
		/// total figures.
		/// </summary>
		public double PercentStoryPoints { get; set; }

		public int DoneWorkItems { get; set; }
		public int NotDoneWorkItems { get; set; }
		public int TotalWorkItems { get; set; }
		public double PercentWorkItems { get; set; }

		public double DoneHours { get; set; }
		public double RamainingHours { get; set; }
		public double TotalHours { get; set; }
		public double PercentHours { get; set; }
	            
        public string StartDate { get; set; }
        public string EndDate { get; set; }

        /// <summary>
        /// Unset dates hold the SetStartDate or SetEndDate placeholder text, not null; a null date
        /// throws here.
        /// </summary>
        public bool StartDateSetted
		{
			get { return !StartDate.Equals( Resources.SetStartDate ); }
		}

		public bool EndDateSetted
		{
			get { return !EndDate.Equals( Resources.SetEndDate );}
		}

		public string DoneHoursLabel
		{
			get
			{
				// Only done hours known: 5 done and 0 total shows "5". Otherwise it shows "5 / 8",
				// and 0 with 0 shows "0 / 0".
				if(DoneHours != 0 && TotalHours == 0)
				{
					return DoneHours.ToString();
				}

				return string.Format("{0} / {1}", DoneHours, TotalHours);
			}
		}

		public List<BacklogItemTypeCountViewModel> BacklogItemTypes { get; set; }
	}
}
