/*
 * Holds the localized strings the feature board configuration editor reads by key. The constructor
 * fills them with the cancelled-changes message and the information popup title, and the public
 * setter lets them be replaced.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Domain.Properties;
using DomainResources = Pelvorix.AldaVio.Domain.Properties.Resources;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Admin.FeatureBoard
{
  public class FeatureBoardConfigurationEditorViewModel
  {
    public FeatureBoardConfigurationEditorViewModel()
    {
      Resources = new Dictionary<string, string>
            {
                { "discardChanges", DomainResources.BoardConfigurationChangesWereCancelled},
                { "informationPopupTitle", DomainResources.BoardConfigurationInformationHeader}
            };
      
    }

    public Dictionary<string, string> Resources { get; set; }
  }
}
