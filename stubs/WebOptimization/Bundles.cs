// Stand-in for System.Web.Optimization: bundles that list their files, and the script and link
// tags that render them one file at a time (as the real library does in debug mode).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Hosting;

namespace System.Web.Optimization
{
    public class Bundle
    {
        private readonly List<string> files = new List<string>();

        public Bundle(string virtualPath)
        {
            Path = virtualPath;
        }

        public string Path { get; }

        public IEnumerable<string> Files => files;

        /// <summary>Kept for the caller; the files are rendered in the order they were included.</summary>
        public IBundleOrderer Orderer { get; set; }

        public Bundle Include(params string[] virtualPaths)
        {
            files.AddRange(virtualPaths);
            return this;
        }

        /// <summary>Includes the files of the directory that match the pattern, by name (none outside a web application).</summary>
        public Bundle IncludeDirectory(string directoryVirtualPath, string searchPattern)
        {
            string directory = HostingEnvironment.MapPath(directoryVirtualPath);
            if (directory != null && Directory.Exists(directory))
                files.AddRange(Directory.GetFiles(directory, searchPattern).OrderBy(f => f, StringComparer.OrdinalIgnoreCase)
                    .Select(f => directoryVirtualPath.TrimEnd('/') + "/" + System.IO.Path.GetFileName(f)));
            return this;
        }
    }

    public interface IBundleOrderer
    {
        IEnumerable<FileInfo> OrderFiles(BundleContext context, IEnumerable<FileInfo> files);
    }

    public class BundleContext
    {
    }

    public class ScriptBundle : Bundle
    {
        public ScriptBundle(string virtualPath) : base(virtualPath)
        {
        }
    }

    public class StyleBundle : Bundle
    {
        public StyleBundle(string virtualPath) : base(virtualPath)
        {
        }
    }

    public class BundleCollection : IEnumerable<Bundle>
    {
        private readonly List<Bundle> bundles = new List<Bundle>();

        public void Add(Bundle bundle)
        {
            bundles.RemoveAll(b => string.Equals(b.Path, bundle.Path, StringComparison.OrdinalIgnoreCase));
            bundles.Add(bundle);
        }

        public Bundle GetBundleFor(string virtualPath) => bundles.FirstOrDefault(b => string.Equals(b.Path, virtualPath, StringComparison.OrdinalIgnoreCase));

        public IEnumerator<Bundle> GetEnumerator() => bundles.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class BundleTable
    {
        public static BundleCollection Bundles { get; } = new BundleCollection();
    }

    public static class Scripts
    {
        public static IHtmlString Render(params string[] paths) => Tags.Render(paths, url => "<script src=\"" + url + "\"></script>");
    }

    public static class Styles
    {
        public static IHtmlString Render(params string[] paths) => Tags.Render(paths, url => "<link href=\"" + url + "\" rel=\"stylesheet\"/>");
    }

    internal static class Tags
    {
        public static IHtmlString Render(string[] paths, Func<string, string> tag)
        {
            var html = new StringBuilder();
            foreach (string path in paths)
            {
                Bundle bundle = BundleTable.Bundles.GetBundleFor(path);
                // Each file of a bundle is written as its own tag, even outside debug mode; there
                // the real library writes one versioned bundle URL instead.
                foreach (string file in bundle == null ? new[] { path } : bundle.Files)
                    html.AppendLine(tag(HttpUtility.HtmlAttributeEncode(VirtualPathUtility.ToAbsolute(file))));
            }
            return new HtmlString(html.ToString());
        }
    }
}
