/*
 * Builds the list of link options a work item type offers for creating linked items. A type marked
 * NoLinksAllowed gets an empty list. A type with configured links gets one entry per configured
 * link. A type with no configured links falls back to one hierarchy-forward entry for each visible
 * work item type in the current project's template configuration. Every entry carries the target
 * type's icon path, made from the imagesPath prefix plus the web access icon path, and that type's
 * assignment field.
 */
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Services.Configuration;
using Pelvorix.AldaVio.Services.Configuration.Types;
using Pelvorix.AldaVio.Web.UI.Pages;
using System.Collections.Generic;
using WorkItemLink = Pelvorix.AldaVio.Services.Configuration.Types.WorkItemLink;

namespace Pelvorix.AldaVio.Web.Classes.Dto
{
    public class AllowedLinksFactory : IAllowedLinksFactory
    {
        /// <summary>
        /// Link type used for every entry built in the fallback case, when a type lists no links of
        /// its own.
        /// </summary>
        private const string DefaultLinkType = "System.LinkTypes.Hierarchy-Forward";

        public List<NewLinkDto> CreateAllowedLinkList(VisibleWorkItemType visibleWorkItemType, string imagesPath, Project tfsProject)
        {
            return BuildAllowedLinks(visibleWorkItemType, imagesPath, tfsProject);
        }

        private List<NewLinkDto> BuildAllowedLinks(VisibleWorkItemType visibleWorkItemType, string imagesPath, Project tfsProject)
        {
            // This check comes first, so it wins even when Links has entries.
            if (visibleWorkItemType.NoLinksAllowed)
            {
                return new List<NewLinkDto>();
            }

            if (visibleWorkItemType.Links.Count == 0)
            {
                return BuildAllowedLinksFromVisibleWorkItemTypes(imagesPath, tfsProject);
            }

            return BuildAllowedLinksFromPossibleLinks(visibleWorkItemType.Links, imagesPath, tfsProject);
        }

        private List<NewLinkDto> BuildAllowedLinksFromPossibleLinks(IEnumerable<WorkItemLink> possibleLinks, string imagesPath, Project tfsProject)
        {
            var templateConfiguration = GetTemplateConfiguration();
            var allowedLinks = new List<NewLinkDto>();

            foreach (var workItemLink in possibleLinks)
            {
                var iconPath = imagesPath + WebAccessUtilities.GetWorkItemTypeIconPath(workItemLink.WorkItemType, tfsProject);

                // The assignment field is taken from the link's target type, not from the type
                // whose links are being built.
                var assignmentField = templateConfiguration.VisibleWorkItemTypes.GetWorkItemType(workItemLink.WorkItemType).AssignmentField;

                allowedLinks.Add(new NewLinkDto(workItemLink, assignmentField, iconPath));
            }

            return allowedLinks;
        }

        private List<NewLinkDto> BuildAllowedLinksFromVisibleWorkItemTypes(string imagesPath, Project tfsProject)
        {
            var templateConfiguration = GetTemplateConfiguration();
            var allowedLinks = new List<NewLinkDto>();

            foreach (var visibleWorkItemType in templateConfiguration.VisibleWorkItemTypes)
            {
                var iconPath = imagesPath + WebAccessUtilities.GetWorkItemTypeIconPath(visibleWorkItemType.Name, tfsProject);

                // Looks up, by name, the same visible type the loop is visiting, in order to read
                // its assignment field.
                var assignmentField = templateConfiguration.VisibleWorkItemTypes.GetWorkItemType(visibleWorkItemType.Name).AssignmentField;

                allowedLinks.Add(new NewLinkDto(DefaultLinkType, visibleWorkItemType.Name, assignmentField, iconPath));
            }

            return allowedLinks;
        }

        private TemplateConfiguration GetTemplateConfiguration()
        {
            // Resolves the user context on every call, so the configuration belongs to whatever
            // project is current at that moment.
            return ClientContainer.Instance.Resolve<IUserContext>().Project.CurrentProject.TemplateConfiguration;
        }
    }
}
