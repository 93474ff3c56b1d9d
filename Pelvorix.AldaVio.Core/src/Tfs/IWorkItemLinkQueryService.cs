/*
 * Returns links for either a parent query or a child query, chosen by overload on the parameter
 * type.
 */
namespace Pelvorix.AldaVio.Core.Tfs
{
    using System.Collections.Generic;

    public interface IWorkItemLinkQueryService
    {
        IEnumerable<IWorkItemLink> GetLinks(ParentWorkItemQuery queryParameters);
        IEnumerable<IWorkItemLink> GetLinks(ChildWorkItemQuery queryParameters);
    }
}
