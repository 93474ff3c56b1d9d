/*
 * Form input for one fast-track column: a title, minimum and maximum item counts, an integer
 * assignment option, and the column's states.
 */
using Pelvorix.AldaVio.Domain.Models;
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.InputModels
{
    public class FastTrackColumnInput
    {
        public string Title { get; set; }

        public int MinimumItems { get; set; }

        public int MaximumItems { get; set; }

        public int AssignmentOption { get; set; }

        public List<FastTrackColumnState> States { get; set; }
    }
}
