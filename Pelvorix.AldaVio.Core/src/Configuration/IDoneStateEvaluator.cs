/*
 * Answers whether a state counts as done for a given work item type.
 */
namespace Pelvorix.AldaVio.Core.Configuration
{
    public interface IDoneStateEvaluator
    {
        bool IsDone(string workItemType, string state);
    }
}
