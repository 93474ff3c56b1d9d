/*
 * Holds the error messages for an incomplete configuration as a list of strings.
 */
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.FastTrack
{
    public class IncompleteConfigurationViewModel
    {
        public List<string> ErrorMessages { get; set; }
    }
}
