/*
 * Contract with one operation: relink a child item, by id, to another parent.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Commands.PlanningBoard
{
    public interface ILinkService
    {
        void RelinkItem(int childId, int nextParentId);
    }
}
