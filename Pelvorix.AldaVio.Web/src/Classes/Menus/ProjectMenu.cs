using Microsoft.TeamFoundation.WebAccess.Controls;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.UI.Pages;

namespace Pelvorix.AldaVio.Web.Classes.Menus
{
    /// <summary>
    /// The project's menu: its configuration page, for users who may change the project.
    /// </summary>
    public class ProjectMenu : MenuItem
    {
        public ProjectMenu(AldaVioPage page)
        {
            Id = "Project";
            Text = Domain.Properties.Resources.Project;
            // Users without write access still get the Project menu, but it has no items.
            if (ClientContainer.Instance.Resolve<IUserContext>().View.CanWrite)
            {
                // The page's locator goes into the query string so the configuration page opens in
                // the same context.
                ChildItems.Add(new MenuItem
                {
                    Id = "Configuration",
                    Text = Domain.Properties.Resources.ConfigurationFiles,
                    Action = string.Format("location.href = 'configuration.aspx?{0}';", page.Locator.ToQueryString())
                });
            }
        }
    }
}
