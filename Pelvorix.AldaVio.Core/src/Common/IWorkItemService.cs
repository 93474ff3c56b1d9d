/*
 * Declares edits to a single work item, each addressed by its numeric id: state, assignee, effort,
 * area, iteration, business value and remaining work.
 */
namespace Pelvorix.AldaVio.Core.Common
{
    public interface IWorkItemService
    {
        void ChangeState(int workItemId, string state);
        void ChangeAssignee(int workItemId, string assignee);
        void ChangeAssigneeAndState(int workItemId, string assignee, string state);
        void ChangeEffort(string project, int workItemId, string value);
        /// <summary>
        /// Area and iteration changes return a string, while every other edit returns nothing.
        /// </summary>
        string ChangeArea(string project, int workItemId, int areaId);
        string ChangeIteration(string project, int workItemId, int iterationId);
        void ChangeBusinessValue(string project, int workItemId, string value);
        void ChangeRemainingWork(string project, int workItemId, string hours);
    }
}
