/*
 * Builds query strings and addresses for the work item editor page. GetCreateChildLink fills its
 * parameters with literal placeholders such as "(parentId)" instead of real values, and resolves
 * the result to a client URL. WorkItemCreationURL returns an unresolved "~/" path with the project
 * guid, the work item type and an optional empty assignment field. Both rely on URIQueryBuilder
 * and on the "pguid" value from the page locator.
 */
using Microsoft.TeamFoundation.WebAccess.UI;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Domain.Services.Configuration.FeaturesItems;
using Pelvorix.AldaVio.Web.Classes;
using Pelvorix.AldaVio.Web.UI.Pages;
using Microsoft.TeamFoundation.WebAccess.Common;
using System;
using Pelvorix.AldaVio.Domain.Models;
using System.Collections.Specialized;
using System.Collections.Generic;
using Microsoft.TeamFoundation.WebAccess;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using System.Web;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;

namespace Pelvorix.AldaVio.Web.UI.Pages
{
    public class WebAccessUtilities
    {
        private const string WorkItemEditorUrl = "~/UI/Pages/WorkItems/WorkItemEdit.aspx?";

        public static string GetCreateChildLink(WebAccessPage pageBase)
        {
            string projectGuid = GetProjectGuidFrom(pageBase.Locator);
            // The placeholder values go through UrlEncode, which leaves parentheses unchanged, so
            // tokens such as "(areaId)" appear verbatim in the link.
            System.Collections.Specialized.NameValueCollection queryParameters = new System.Collections.Specialized.NameValueCollection
            {
                {"lt", "(linkType)"},
                {"workitems", "(parentId)"},
                {"pguid", projectGuid},
                {"[System.IterationId]", "(iterationId)"},
                {"[System.AreaId]", "(areaId)"},
                {"wit", "(workItemType)"}
            };

            string parameters = URIQueryBuilder(queryParameters);

            string url = WorkItemEditorUrl + parameters;
            return pageBase.ResolveClientUrl(url);
        }

        public static string GetWorkItemTypeIconPath(string backlogItemTypeName, Project tfsProject)
        {
            // Prefixes the icon name from HtmlUtility with the "WorkItems/" folder.
            return "WorkItems/" + HtmlUtility.GetWorkItemTypeIcon(backlogItemTypeName, tfsProject);
        }

        public static string WorkItemCreationURL(string pguidUrl, string backlogItemTypeName, string assignmentFieldName)
        {
            NameValueCollection queryParameters = new NameValueCollection
            {
                {"pguid", pguidUrl},
                {"wit", backlogItemTypeName}
            };

            if (!string.IsNullOrEmpty(assignmentFieldName))
            {
                // An assignment field "System.AssignedTo" becomes the key "[System.AssignedTo]"
                // with an empty value, which ends up as "[System.AssignedTo]=" in the query.
                string assignmentFieldKey = String.Format("[{0}]", assignmentFieldName);
                queryParameters.Add(assignmentFieldKey, string.Empty);
            }

            return WorkItemEditorUrl + URIQueryBuilder(queryParameters);
        }

        /// <summary>
        /// Enumerating a NameValueCollection yields its keys in insertion order. Keys are written
        /// raw and only values are URL-encoded. For example, pguid "abc" and wit "User Story" give
        /// "pguid=abc&amp;wit=User+Story". A key added twice yields its values joined with commas.
        /// </summary>
        public static string URIQueryBuilder(NameValueCollection parameters)
        {
            var paramsList = new List<string>();
            foreach (var param in parameters)
            {
                paramsList.Add(param + "=" + HttpUtility.UrlEncode(parameters[param as String]));
            }

            return string.Join("&", paramsList.ToArray());
        }

        /// <summary>
        /// The locator must contain a "pguid" value. GetValues returns null when it is absent, so
        /// the indexing would fail.
        /// </summary>
        public static string GetProjectGuidFrom(TfsLocator locator)
        {
            return locator.ToNameValueCollection().GetValues("pguid")[0];
        }
    }

}
