/*
 * Holds the board column mapping field's name. ToClientContext always throws
 * NotSupportedException.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Admin.FeatureBoard
{
  public class MissingBoardColumnMappingFieldViewModel : IClientViewModel
  {
    public string BoardColumnMappingField { get; set; }

    public ClientContext ToClientContext()
    {
      throw new System.NotSupportedException();
    }
  }
}
