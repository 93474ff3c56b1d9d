/*
 * Describes a permitted link by link type, work item type and assignment field name, built either
 * from a WorkItemLink or directly from strings.
 */
using Pelvorix.AldaVio.Domain.Services.Configuration.Types;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared
{
    /// <summary>
    /// Model the information from a link Type with assingmentField when has
    /// </summary>
    public class AllowedLinkViewModel
    {
        public string LinkType { get; set; }

        public string WorkItemType { get; set; }

        public string AssignmentFieldName { get; set; }

        /// <summary>
        /// Takes LinkType and WorkItemType from the link and delegates to the string constructor,
        /// so both paths assign all three properties the same way.
        /// </summary>
        public AllowedLinkViewModel(WorkItemLink link, string assignmentField)
            : this(link.LinkType, link.WorkItemType, assignmentField)
        { }

        public AllowedLinkViewModel(string linkType, string workItemType, string assignmentField)
        {
            this.LinkType = linkType;
            this.WorkItemType = workItemType;            
            this.AssignmentFieldName = assignmentField;
        }
    }
}
