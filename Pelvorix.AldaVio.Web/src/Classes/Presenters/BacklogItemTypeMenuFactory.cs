/*
 * Builds the New Work Item toolbar menu and strips the child entries whose text is not among the
 * current project's visible work item types. Entries are matched by their displayed Text. Only the
 * children of the first top-level item are filtered.
 */
using Microsoft.TeamFoundation.WebAccess.Controls;
using Microsoft.TeamFoundation.WebAccess.UI;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;

namespace Pelvorix.AldaVio.Web.Classes.Presenters
{
    public class BacklogItemTypeMenuFactory
    {
        public static StaticMenu CreateMenu(WebAccessPage pageBase)
        {
            IUserContext userContext = ClientContainer.Instance.Resolve<IUserContext>();
            StaticMenu newWorkItemMenu = ToolbarFactory.CreateToolbar(pageBase, pageBase, new ToolbarItems[] { ToolbarItems.NewWorkItem });
            // Removals are gathered first and applied in a second loop, because removing items
            // while the foreach enumerates the same collection would break the enumeration.
            MenuItemCollection removedMenuItems = new MenuItemCollection();

            foreach (MenuItem item in newWorkItemMenu.Items[0].ChildItems)
            {
                if (!userContext.Project.CurrentProject.GetVisibleWorkItemTypes().Contains(item.Text))
                {
                    removedMenuItems.Add(item);
                }
            }

            foreach (MenuItem item in removedMenuItems)
            {
                newWorkItemMenu.Items[0].ChildItems.Remove(item);
            }

            return newWorkItemMenu;
        }
    }
}
