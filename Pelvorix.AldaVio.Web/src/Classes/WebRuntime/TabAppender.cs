/*
 * Rewrites page HTML by adding a planning board tab and a task board tab to every table whose
 * class is mainTab. Each matched table is passed to TabTableMatch, which gets the tabs from
 * GetTabs and inserts each one through AddTab. Every tab links to a page under the aldavio base
 * path and carries the pguid pair found in that same table. A tab is drawn as active when the
 * current request path contains one of its keywords. Both HttpContext.Current and the thread's UI
 * culture are used, so this must run inside a request.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Pelvorix.AldaVio.Domain.Properties;

namespace Pelvorix.AldaVio.Web.Classes.WebRuntime
{
    public class TabAppender
    {
        private readonly CultureInfo culture;

        public TabAppender(CultureInfo culture)
        {
            this.culture = culture;
        }

        public string AppendTabs(string html)
        {
            // Without RegexOptions.Singleline the dot stops at line breaks, so a table is only
            // matched when its opening and closing tags sit on one line; the greedy .* then runs
            // to the last closing tag on that line.
            var tablePattern = new Regex("<table.*class=\"mainTab\".*</table>", RegexOptions.IgnoreCase);
            return tablePattern.Replace(html, TabTableMatch);
        }

        private class Tab
        {
            private const string TopFormat = "<td class=\"{0}\"><a class=\"{0}\" href=\"{1}?{2}\"><div class=\"{0}\">{3}</div></a></td>";
            private const string BottomFormat = "<td class=\"{0}\"></td>";

            public string Title { get; set; }
            public string Url { get; set; }
            public string QueryString { get; set; }
            public List<string> ActiveUrls { get; set; }

            public bool IsActive
            {
                get
                {
                    // The path is lowercased before Contains, so keywords must be lowercase; for
                    // example "/aldavio/ui/pages/recyclebin.aspx" makes the planning board tab
                    // active.
                    return ActiveUrls.Find(s => HttpContext.Current.Request.Url.AbsolutePath.ToLower().Contains(s)) != null;
                }
            }

            public string Top
            {
                // The same class goes on the cell, the link and the div; when no pguid was found,
                // QueryString is empty and the link ends in a bare "?".
                get { return string.Format(TopFormat, (IsActive ? "att" : "ptt"), Url, QueryString, Title); }
            }

            public string Bottom
            {
                get { return string.Format(BottomFormat, (IsActive ? "atb" : "ptb")); }
            }
        }

        private IEnumerable<Tab> GetTabs(string tableHtml)
        {
            // Because this is an iterator, the culture is only set when enumeration starts, just
            // before the Resources titles are read; it stays set on the thread for the rest of the
            // request.
            if (culture != null)
            {
                Thread.CurrentThread.CurrentUICulture = culture;
            }

            var queryString = ExtractQueryString(tableHtml);
            var basePath = GetAldaVioBasePath();

            yield return new Tab
                             {
                                 Title = Resources.PlanningBoard,
                                 Url = string.Format("{0}/planningboard.aspx", basePath),
                                 QueryString = queryString,
                                 ActiveUrls = new List<string> {"planningboard", "recyclebin"},
                             };

            yield return new Tab
                             {
                                 Title = Resources.TaskBoard,
                                 Url = string.Format("{0}/taskboard.aspx", basePath),
                                 QueryString = queryString,
                                 ActiveUrls = new List<string> {"taskboard"},
                             };
        }

        private string GetAldaVioBasePath()
        {
            string path = HttpContext.Current.Request.ApplicationPath;
            // At the site root ApplicationPath is "/", and appending would give
            // "//aldavio/...".
            if (path == "/")
            {
                return "/aldavio/ui/pages";
            }

            return string.Format("{0}{1}", path, "/aldavio/ui/pages");
        }

        private string ExtractQueryString(string tableHtml)
        {
            // Returns the whole "pguid=..." text, key included, or an empty string when the table
            // has no match.
            return Regex.Match(tableHtml, @"pguid=\w{8}-\w{4}-\w{4}-\w{4}-\w{12}", RegexOptions.IgnoreCase).Value;
        }

        private string TabTableMatch(Match m)
        {
            string tableHtml = m.Value;

            // Tabs are added in the order GetTabs yields them, each insertion working on the
            // result of the previous one.
            foreach (Tab tab in GetTabs(tableHtml))
            {
                tableHtml = AddTab(tableHtml, tab);
            }

            return tableHtml;
        }

        private string AddTab(string value, Tab tab)
        {
            // The empty cell stays in place after each insertion, so tabs pile up before it in
            // order: "<td></td>" becomes "T1<td></td>", then "T1T2<td></td>". Every empty cell in
            // the table receives the tab, not just the first.
            value = Regex.Replace(value, "<td></td>", string.Format("{0}{1}", tab.Top, "<td></td>"));
            value = Regex.Replace(value, "<td class=\"ltb\"></td>", string.Format("{0}{1}", tab.Bottom, "<td class=\"ltb\"></td>"));

            return value;
        }
    }
}
