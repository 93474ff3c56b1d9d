/*
 * Carries the visible work item type names and the localized strings for the product backlog
 * template editor. The constructor fills only Resources: discard-changes, new template name,
 * delete confirmation caption, yes and no.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Domain.Properties;
using DomainResources = Pelvorix.AldaVio.Domain.Properties.Resources;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Admin.ProductBacklog
{
  public class ProductBacklogTemplateEditorViewModel
  {
    /// <summary>
    /// The constructor does not set this, so it stays null until assigned.
    /// </summary>
    public List<string> VisibleWorkItemTypes { get; set; }
    public Dictionary<string, string> Resources { get; set; }

    public ProductBacklogTemplateEditorViewModel()
    {
      Resources = new Dictionary<string, string>
            {
                { "discardChanges", DomainResources.ProductBacklogConfigurationDiscardChanges },
                { "newTemplateName",DomainResources.ProductBacklogConfigurationNewTemplateName},
                { "deleteConfirmationCaption", DomainResources.ProductBacklogTemplateDeleteConfirmationCaption },
                { "yes", DomainResources.Yes },
                { "no", DomainResources.No }
            };
    }
  }
}
