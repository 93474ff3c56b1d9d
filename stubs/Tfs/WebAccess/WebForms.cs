// TFS stand-in: the older, WebForms web access (Microsoft.TeamFoundation.WebAccess.*) that the
// plug-in's older pages and controls are built on: the page and user control bases with their
// render steps, the connection and locator of a page, the toolbar menus, and the web access's
// configuration and context. Plain: a page connects as the seed's signed-in user to the project that
// its locator's "pguid" names. Only the members that the older version calls are here.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.WebAccess.Controls;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using TfsStandIn;

namespace Microsoft.TeamFoundation.WebAccess
{
    /// <summary>A handler that holds a connection to the collection.</summary>
    public interface ITfsConnectionProvider
    {
        WebAccessConnection Connection { get; }
    }

    /// <summary>The address of the collection and of the project that a page shows.</summary>
    public class TfsLocator
    {
        private readonly NameValueCollection values;

        public TfsLocator(Uri serverUrl, NameValueCollection values)
        {
            ServerUrl = serverUrl;
            this.values = new NameValueCollection(values);
        }

        public Uri ServerUrl { get; }

        public NameValueCollection ToNameValueCollection() => new NameValueCollection(values);

        public string ToQueryString() => string.Join("&", values.AllKeys.Select(key => key + "=" + HttpUtility.UrlEncode(values[key])));
    }

    /// <summary>A page's connection to the collection, as the signed-in user.</summary>
    public class WebAccessConnection
    {
        public WebAccessConnection(Uri collectionUrl)
        {
            TfsServer server = TfsServer.Instance;
            TeamProjectCollection = new TfsTeamProjectCollection(collectionUrl, new Framework.Client.IdentityDescriptor("Windows", server.SignedInUser.AccountName));
            Store = new WorkItemStore(TeamProjectCollection);
            CollectionName = server.CollectionName;
        }

        public TfsTeamProjectCollection TeamProjectCollection { get; }

        public WorkItemStore Store { get; }

        public string CollectionName { get; }

        public string AuthorizedUserDisplayName => TeamProjectCollection.AuthorizedIdentity.DisplayName;
    }
}

namespace Microsoft.TeamFoundation.WebAccess.Common
{
    /// <summary>The web access's configuration: the collection that it connects to.</summary>
    public class TSWAConfiguration
    {
        public static TSWAConfiguration Current { get; } = new TSWAConfiguration();

        public TfsLocator DefaultTfsLocator
        {
            get
            {
                HttpRequest request = HttpContext.Current.Request;
                string root = request.Url.GetLeftPart(UriPartial.Authority) + (request.ApplicationPath ?? "/").TrimEnd('/');
                return new TfsLocator(new Uri(root + "/" + TfsServer.Instance.CollectionName), request.QueryString);
            }
        }
    }

    public static class TSWAAuthenticationTicket
    {
        /// <summary>The identity of a user who signs in with a name and password.</summary>
        public static IIdentity CreateFormsIdentity(string serverUrl, string userName, string password)
        {
            if (TfsServer.Instance.FindIdentity(userName) == null)
                throw new UnauthorizedAccessException("TF30063: You are not authorized to access " + serverUrl + ".");
            return new GenericIdentity(userName, "Forms");
        }
    }

    /// <summary>The signed-in user's session in the web access.</summary>
    public class TSWAContext
    {
        public static TSWAContext Current { get; } = new TSWAContext();

        public UserPreferences Preferences { get; } = new UserPreferences();
    }

    public class UserPreferences
    {
        public CultureInfo CurrentUICulture => Thread.CurrentThread.CurrentUICulture;
    }

    public static class HtmlUtility
    {
        /// <summary>The icon file of a work item type, below the web access's image folder.</summary>
        public static string GetWorkItemTypeIcon(string workItemTypeName, Project project)
        {
            return project.WorkItemTypes.Cast<WorkItemType>().Any(type => type.Name == workItemTypeName) ? "workitem.png" : "unknown.png";
        }
    }
}

namespace Microsoft.TeamFoundation.WebAccess.UI
{
    public enum ErrorScope
    {
        Page,
        Project,
        Shell
    }

    public class BreadCrumbSegment
    {
        public BreadCrumbSegment(string text, string url)
        {
            Text = text;
            Url = url;
        }

        public string Text { get; }

        public string Url { get; }
    }

    /// <summary>
    /// A page of the web access: it connects on load, then runs RenderPage, and PreRenderPage before it
    /// renders; a page that shows an error renders the error instead of its content.
    /// </summary>
    public class WebAccessPage : Page, ITfsConnectionProvider
    {
        private WebAccessConnection connection;
        private Project currentProject;

        public string ActiveTab { get; set; }

        public string HomeUrl => ResolveClientUrl("~/UI/Pages/Default.aspx?" + Locator.ToQueryString());

        public string ImagesPath => ResolveClientUrl("~/Resources/Images/");

        public TfsLocator Locator => Common.TSWAConfiguration.Current.DefaultTfsLocator;

        public WebAccessConnection Connection => connection ?? (connection = new WebAccessConnection(Locator.ServerUrl));

        public bool Connected => Connection.TeamProjectCollection.AuthorizedIdentity != null;

        /// <summary>The project that the locator's "pguid" names.</summary>
        public Project CurrentProject
        {
            get
            {
                if (currentProject != null) return currentProject;
                ProjectData project = TfsServer.Instance.FindProject(Locator.ToNameValueCollection()["pguid"] ?? string.Empty);
                if (project == null) throw new HttpException(404, "TF200016: The project does not exist.");
                return currentProject = Connection.Store.Projects[project.Name];
            }
        }

        public StaticMenu Toolbar { get; private set; }

        public IEnumerable<BreadCrumbSegment> BreadCrumb { get; private set; }

        public Exception Error { get; private set; }

        public void ShowError(Exception error, ErrorScope scope)
        {
            Error = error;
        }

        /// <summary>Runs a page's work as the signed-in user; the stand-in already does.</summary>
        public IDisposable EnterTfsImpersonationContext() => new ImpersonationContext();

        protected virtual void RenderPage()
        {
        }

        protected virtual void PreRenderPage()
        {
        }

        protected virtual StaticMenu CreatePageToolbar() => new StaticMenu();

        protected virtual IEnumerable<BreadCrumbSegment> CreatePageBreadCrumb() => Enumerable.Empty<BreadCrumbSegment>();

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            RenderPage();
            Toolbar = CreatePageToolbar();
            BreadCrumb = CreatePageBreadCrumb().ToList();
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            PreRenderPage();
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (Error == null) base.Render(writer);
            else writer.WriteEncodedText(Error.Message);
        }

        private sealed class ImpersonationContext : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }

    /// <summary>A user control of a web access page, with the page's render steps.</summary>
    public class WebAccessUserControl : UserControl
    {
        public new WebAccessPage Page => (WebAccessPage)base.Page;

        public Project CurrentProject => Page.CurrentProject;

        public WebAccessConnection Connection => Page.Connection;

        public string ImagesPath => Page.ImagesPath;

        protected virtual void RenderUserControl()
        {
        }

        protected virtual void PreRenderUserControl(EventArgs e)
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            RenderUserControl();
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            PreRenderUserControl(e);
        }
    }
}

namespace Microsoft.TeamFoundation.WebAccess.Controls
{
    /// <summary>An item of a toolbar menu: text, image, script action and child items.</summary>
    public class MenuItem
    {
        public MenuItem()
        {
        }

        public MenuItem(bool isSeparator)
        {
            IsSeparator = isSeparator;
        }

        public bool IsSeparator { get; }

        public string Id { get; set; }

        public string Text { get; set; }

        public string ImageUrl { get; set; }

        public string Action { get; set; }

        public MenuItemCollection ChildItems { get; } = new MenuItemCollection();
    }

    public class MenuItemCollection : Collection<MenuItem>
    {
    }

    public class StaticMenu
    {
        public MenuItemCollection Items { get; } = new MenuItemCollection();
    }

    public enum ToolbarItems
    {
        NewWorkItem
    }

    public static class ToolbarFactory
    {
        /// <summary>The web access's own toolbar items; New work item lists the project's work item types.</summary>
        public static StaticMenu CreateToolbar(UI.WebAccessPage page, ITfsConnectionProvider connectionProvider, ToolbarItems[] items)
        {
            var menu = new StaticMenu();
            foreach (ToolbarItems item in items)
            {
                var newWorkItem = new MenuItem { Id = item.ToString(), Text = "New Work Item" };
                foreach (WorkItemType type in page.CurrentProject.WorkItemTypes)
                    newWorkItem.ChildItems.Add(new MenuItem { Id = type.Name, Text = type.Name });
                menu.Items.Add(newWorkItem);
            }

            return menu;
        }
    }

    /// <summary>A radio button that belongs to a group across the rows of a repeater.</summary>
    public class GroupRadioButton : RadioButton
    {
    }
}
