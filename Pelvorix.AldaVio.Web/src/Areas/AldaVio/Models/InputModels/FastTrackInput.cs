/*
 * Form input for a fast-track setup: an id, a name and its list of column inputs.
 */
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.InputModels
{
    public class FastTrackInput
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public List<FastTrackColumnInput> Columns { get; set; }
    }
}
