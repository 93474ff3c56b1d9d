/*
 * Declares one query that returns burndown data as work item collections keyed by date.
 */
using System;
using System.Collections.Generic;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Pelvorix.AldaVio.Daos
{
    public interface IBurndownRepository
    {
        IDictionary<DateTime, WorkItemCollection> GetBurndownData();
    }
}
