using System.Collections.Generic;

namespace Pelvorix.AldaVio.Core.Tfs.TeamSettings.Result
{
    /// <summary>
    /// A team's settings as the capacity planning reads them: the names of its working days.
    /// </summary>
    public class TeamConfigurationResult
    {
        public IList<string> WorkingDays { get; set; }
    }
}
