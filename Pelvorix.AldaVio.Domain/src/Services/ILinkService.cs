using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Pelvorix.AldaVio.Domain.Services
{
    public interface ILinkService
    {
        /// <summary>
        /// Relinks the currently linked child item to its new parent.
        /// </summary>
        /// <param name="childId">The child id.</param>
        /// <param name="nextParentId">The next parent id.</param>
        void RelinkItem(int childId, int nextParentId);

        /// <summary>
        /// Unlink a child from a parent for a RELATED link type.
        /// </summary>
        /// <param name="childId">The child id.</param>
        /// <param name="parentId">The parent id.</param>
        void UnlinkRelatedItem(int childId, int parentId);

        /// <summary>
        /// Links a child item to a parent.
        /// </summary>
        /// <param name="childId">The child id.</param>
        /// <param name="nextParentId">The parent to be linked.</param>
        void AdoptRelatedChild(int childId, int nextParentId);

        /// <summary>
        /// Gets the default related link type.
        /// </summary>
        /// <returns>The link type for RELATED type.</returns>
        WorkItemLinkType GetDefaultRelatedLinkType();

        /// <summary>
        /// Relinks a related child item to its new parent.
        /// </summary>
        /// <param name="childId">The child id.</param>
        /// <param name="relatedTypeName">The related type name.</param>
        /// <param name="nextParentId">The next parent id.</param>
        void RelinkRelatedItem(int childId, string relatedTypeName, int nextParentId);
    }
}
