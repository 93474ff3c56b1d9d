/*
 * Returns historic information for a batch of work item ids in one project.
 */
namespace Pelvorix.AldaVio.Core.Daily.History
{
    using System.Collections.Generic;

    public interface IWorkItemHistoryService
    {
        IList<HistoricInformation> GetHistoricInformation(string projectName, int[] workItemIds);
    }
}
