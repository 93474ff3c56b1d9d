using System.Collections.Generic;
using Pelvorix.AldaVio.Services.Actions;

namespace Pelvorix.AldaVio.Services
{
    /// <summary>
    /// Service that build a list of actions required by the selected column
    /// </summary>
    public interface IStateUpdateService
    {
        /// <summary>
        /// this method return list of actions required by the selected column
        /// </summary>
        /// <returns>list of WorkItemAction</returns>
        IEnumerable<IWorkItemAction> BuildActions(string state, string columnType);
    }
}
