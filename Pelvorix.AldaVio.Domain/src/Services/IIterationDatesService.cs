/*
 * Reads an iteration node's start and end dates by node URI. Either result may be null, so callers
 * must handle a missing date.
 */
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using System;

namespace Pelvorix.AldaVio.Domain.Services
{
    public interface IIterationDatesService
    {
        DateTime? GetStartDate(Project project, string nodeUri);

        DateTime? GetEndDate(Project project, string nodeUri);
    }
}
