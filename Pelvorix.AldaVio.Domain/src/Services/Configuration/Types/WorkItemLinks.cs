using System.Collections.Generic;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.Types
{
    /// <summary>
    /// Adds nothing to List&lt;WorkItemLink&gt;; it only gives the list its own type.
    /// </summary>
    public class WorkItemLinks : List<WorkItemLink>
    {
    }
}
